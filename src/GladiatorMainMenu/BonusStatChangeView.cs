/*
 * Holds an inspector-set stat type, target type and amount Text and exposes them read-only; the
 * class has no behaviour of its own and never writes to the text.
 */
using UnityEngine;
using UnityEngine.UI;
using PeldaTia;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Profiles.Items;

namespace GladiatorMainMenu
{
    public class BonusStatChangeView : MonoBehaviour
    {
        [SerializeField] private StatType statType;
        [SerializeField] private TargetType targetType;
        [SerializeField] private Text amountText;

        public StatType StatType
        {
            get { return statType; }
        }

        public TargetType TargetType
        {
            get { return targetType; }
        }

        public Text AmountText
        {
            get { return amountText; }
        }
    }
}
