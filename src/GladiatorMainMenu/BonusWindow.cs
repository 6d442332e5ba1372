/*
 * Builds the tournament bonus display once, in Start. For each bonus profile in the current
 * tournament's settings, it reads how much of that bonus the current tournament user holds. When
 * that amount is nonzero, it spawns a bonus element under the buff or debuff container. It then
 * updates the inspector-assigned stat view that matches the bonus. Buff views show the character's
 * stat plus the bonus, and debuff views show the bonus alone.
 */
using System.Collections.Generic;
using Game.Framework.Systems;
using UnityEngine;

namespace GladiatorMainMenu
{
    public class BonusWindow : MonoBehaviour
    {
        [SerializeField]
        private BonusElementView bonusElementPrefab;
        [SerializeField]
        private RectTransform buffBonusesContainer;
        [SerializeField]
        private RectTransform debuffBonusesContainer;
        [SerializeField]
        private List<BonusStatChangeView> bonusStatChangeViews;

        private void Start()
        {
            var bonuses = PlayerDataManager.GetProfileTournament().TournamentSettingsModel.TournamentBonusesProfiles;

            foreach (var bonus in bonuses)
            {
                // The amount is truncated to int. Zero means the user has none of this bonus, so
                // no element is spawned for it.
                var amount =
                    (int)PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(bonus.TournamentBonusModel.TargetType,
                        bonus.TournamentBonusModel.StatType);
                if (amount != 0)
                {
                    // A target type that is neither Buff nor Debuff leaves parent null.
                    RectTransform parent = null;

                    if (bonus.TournamentBonusModel.TargetType == PeldaTia.TargetType.Buff)
                        parent = buffBonusesContainer;

                    if (bonus.TournamentBonusModel.TargetType == PeldaTia.TargetType.Debuff)
                        parent = debuffBonusesContainer;

                    MonoBehaviour.Instantiate(bonusElementPrefab, parent).Init(bonus);
                }

                // A view is matched on both stat type and target type. This lookup runs even when
                // the amount is zero, so that the matching view is hidden. Find returns null when
                // no view matches.
                var bonusStatChangeView = bonusStatChangeViews.Find(x =>
                    x.StatType == bonus.TournamentBonusModel.StatType && x.TargetType == bonus.TournamentBonusModel.TargetType);

                if (bonusStatChangeView != null)
                {
                    bonusStatChangeView.gameObject.SetActive(amount != 0);

                    if (bonusStatChangeView.TargetType == PeldaTia.TargetType.Buff)
                    {
                        var currentCharacterStat = PlayerDataManager.GetCurrentTournamentUser().CharacterProfile.CharacterModel.GetStatAmount(bonusStatChangeView.StatType);
                        currentCharacterStat += amount;
                        // Endurance values are shown multiplied by ten, both the total and the
                        // bonus. For example, a stat of 5 with a bonus of 2 gives "70(+20)".
                        if (bonusStatChangeView.StatType == PeldaTia.StatType.Endurance)
                        {
                            currentCharacterStat *= 10;
                            amount *= 10;
                        }

                        bonusStatChangeView.AmountText.text = $"{currentCharacterStat}(+{amount})";
                    }
                    else
                    {
                        if (bonusStatChangeView.StatType == PeldaTia.StatType.Endurance)
                        {
                            // As with buffs, Endurance is shown multiplied by ten, so an amount of
                            // 2 shows as 20.
                            amount *= 10;
                        }

                        bonusStatChangeView.AmountText.text = amount.ToString();
                    }
                }
            }
        }
    }
}
