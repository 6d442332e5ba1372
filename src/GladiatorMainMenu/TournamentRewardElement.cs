/*
 * Fills one reward tier row. It spawns a RewardElement for each item id and then for each currency
 * reward, in that order. It then shows either a single-place label or a place-range label, each
 * with its own background.
 */
using System.Collections.Generic;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class TournamentRewardElement : MonoBehaviour
    {
        [SerializeField]
        private RewardElement rewardElementPrefab;

        [SerializeField]
        private RectTransform rewardElementContainer;

        [SerializeField]
        private RectTransform onePlaceBack;

        [SerializeField]
        private Text onePlaceText;

        [SerializeField]
        private RectTransform multiPlaceBack;

        [SerializeField]
        private Text multiPlaceText;

        /// <summary>
        /// Spawned elements are only ever added here, never cleared, so calling Init again appends
        /// more.
        /// </summary>
        private List<RewardElement> rewardElements = new List<RewardElement>();
        
        /// <summary>
        /// A toPlace of -1 (the default) means the tier covers the single place fromPlace.
        /// </summary>
        public void Init(RewardProfile rewardProfile, int fromPlace, int toPlace = -1)
        {
            InitReward(rewardProfile);
            InitPlaces(fromPlace, toPlace);
        }

        private void InitReward(RewardProfile rewardProfile)
        {
            foreach (var reward in rewardProfile.RewardModel.ItemsIds)
            {
                var rewardElement = Instantiate(rewardElementPrefab, rewardElementContainer);
                rewardElement.Init(reward);
                rewardElements.Add(rewardElement);
            }
            
            foreach (var reward in rewardProfile.RewardModel.CurrencyReward)
            {
                var rewardElement = Instantiate(rewardElementPrefab, rewardElementContainer);
                rewardElement.Init(reward);
                rewardElements.Add(rewardElement);
            }
        }

        private void InitPlaces(int fromPlace, int toPlace = -1)
        {
            // Any negative toPlace selects the single-place label and background.
            if (toPlace < 0)
            {
                onePlaceBack.gameObject.SetActive(true);
                multiPlaceBack.gameObject.SetActive(false);
                onePlaceText.gameObject.SetActive(true);
                multiPlaceText.gameObject.SetActive(false);

                onePlaceText.text = fromPlace.ToString();
            }
            else
            {
                onePlaceBack.gameObject.SetActive(false);
                multiPlaceBack.gameObject.SetActive(true);
                onePlaceText.gameObject.SetActive(false);
                multiPlaceText.gameObject.SetActive(true);

                // A toPlace at or above 1000000000 is shown as open-ended. For example, 11 to
                // 1000000000 shows "11+", while 4 to 10 shows "4 - 10".
                multiPlaceText.text = toPlace < 1000000000 ?
                    $"{fromPlace} - {toPlace}" : $"{fromPlace}+";
            }
        }
    }
}
