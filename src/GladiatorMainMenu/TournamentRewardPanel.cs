/*
 * Spawns one reward tier row per rating reward property, in list order, passing along the reward
 * profile and its position range.
 */
using System.Collections.Generic;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;

namespace GladiatorMainMenu
{
    public class TournamentRewardPanel : MonoBehaviour
    {
        [SerializeField]
        private TournamentRewardElement rewardElementPrefab;

        [SerializeField]
        private RectTransform rewardElementContainer;

        public void Init(List<RatingRewardProperty> rewards)
        {
            foreach (var reward in rewards)
            {
                var element = Instantiate(rewardElementPrefab, rewardElementContainer);
                // Rows are only added, never cleared, so a second Init call would duplicate the
                // table.
                element.Init(reward.RewardProfile, reward.FromPosition, reward.ToPosition);
            }
        }
    }
}
