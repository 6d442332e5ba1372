/*
 * Panel that offers special in-app items. Init turns on the child object paired with each reward
 * type passed in UiPanelArgs and hides the rest. It then shows either the starter-pack text or the
 * other text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In this file: SpecialInAppsWindow.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 특수 아템에 대한 구매를 제시.

 */
// ==================================================
namespace GladiatorMainMenu
{
    public class SpecialInAppsWindow : UiManageablePanel
    {
        /// <summary>
        /// One inspector-set pairing of a reward type with the object that presents it.
        /// </summary>
        [Serializable]
        private class Touple
        {
            [SerializeField]
            SpecialRewardType key;
            public SpecialRewardType Key { get { return key; } }

            [SerializeField]
            Transform value;
            public Transform Value { get { return value; } }

            public Touple(SpecialRewardType key, Transform value)
            {
                this.key = key;
                this.value = value;
            }
        }

        [SerializeField]
        Text starterPackText;

        [SerializeField]
        Text nonStarterPackText;

        // SpecPackShower.cs에서 showType을 추가해주면서 같이 배열값 추가해줘야함.
        [SerializeField]
        List<Touple> elements = new List<Touple>();

        public override void Init(UiPanelArgs arguments)
        {
            base.Init(arguments);

            bool isStarterPack = false;

            foreach (var item in elements)
            {
                // Objects whose type is absent from the arguments are deactivated, so only the
                // requested offers stay visible.
                bool activate = arguments.specialRewardTypes.Contains(item.Key);
                item.Value.gameObject.SetActive(activate);

                // The test reads the argument list, not the current pair, so it gives the same
                // answer on every pass. With no pairs configured, the flag stays false and the
                // non-starter text shows.
                if(arguments.specialRewardTypes.Contains(SpecialRewardType.StarterPackLow) ||
                    arguments.specialRewardTypes.Contains(SpecialRewardType.StarterPackMedium))
                {
                    isStarterPack = true;
                }
            }

            starterPackText.gameObject.SetActive(isStarterPack);
            nonStarterPackText.gameObject.SetActive(!isStarterPack);
        }
    }
}
