/*
 * Offers both battle boosters for watching a rewarded ad. A click checks connectivity and ad
 * availability, showing a dialog if either fails, then plays the ad. On completion both boosters
 * are marked bought, analytics are sent, the gold buttons under the same root are refreshed and
 * this button is hidden.
 */
using UnityEngine;
using BattleGenerator;
using PeldaTia.Game;
using PrilaVo.AdvertisingManager;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace GGBoosters
{
    public class BoosterForAdsBtn : MonoBehaviour, IPointerClickHandler
    {
        private BoosterButtonType _boosterButtonType;
        public BoosterButtonType BoosterButtonType {
            get { return _boosterButtonType; }
            set { _boosterButtonType = value; }
        }

        void Start()
        {
            Init();
            // Re-runs Init whenever any booster flag changes, hiding the button once either
            // booster is owned.
            BuyedBoosters.OnSomeChanges += Init;
        }

        void OnDestroy()
        {
            BuyedBoosters.OnSomeChanges -= Init;
            AdsEventAdapter.ClearEvent();
        }

        void Update()
        {

        }

        public void OnPointerClick(PointerEventData eventData)
        {
			if( !AdsManager.IsInternetConection() ) {
				MessagesManager.ShowDialog (XLocalization.Get ("internetErrorTitle"), XLocalization.Get ("in-apps-internet-description"));
				return;
			}
			if (!AdsManager.IsReadyRewardedVideoStatic (UnityPlacementIDs.getBooster)) {
				MessagesManager.ShowDialog (XLocalization.Get ("in-apps-ad-not-found"), XLocalization.Get ("in-apps-ad-not-found-description"));
				return;
			}
			AdsEventAdapter.ShowRewardedVideo (OnAdsCompleted, UnityPlacementIDs.getBooster);

        }

        void OnAdsCompleted()
        {
            BuyedBoosters.SetBuyed(BoostersTypes.attack);
            BuyedBoosters.SetBuyed(BoostersTypes.block);
            if (_boosterButtonType == BoosterButtonType.Arena) {
                MediatorUnityAnalytics.SendEvent("Boost_Arena_Ads_" + DMSettings.ChosenArenaIndex, new Dictionary<string, object>());
            } else {
                MediatorUnityAnalytics.SendEvent("Boost_Story_Ads_" + TournamentAdapterStatic.GetCurrentBattleIndex(), new Dictionary<string, object>());
            }
            // The gold buttons do not listen to OnSomeChanges, so they are refreshed here to show
            // the bought state.
            foreach (var item in transform.root.GetComponentsInChildren<BoosterBtn>())
                item.Init();
            Init();
        }

        public void Init()
        {
            // Only hides; nothing here reactivates the button after the flags are cleared.
            if (BuyedBoosters.IsBuyed(BoostersTypes.attack) || BuyedBoosters.IsBuyed(BoostersTypes.block))
                gameObject.SetActive(false);
        }
    }
}
