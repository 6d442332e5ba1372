/*
 * Offers ways to gain tournament energy when the player runs short. The player can spend gold on
 * one energy, open a gold purchase prefab when gold is short, or watch a rewarded ad. Update runs
 * every frame. It shows either the buy-gold or the buy-ticket button by comparing gold with
 * ticketCost, shows the ad button when an ad is ready, hides the hideOnFullEnergy objects at full
 * energy, and rewrites the cost labels. Start runs one Init and Update pass first and applies
 * astrologer discount boosters to ticketCost afterwards. The discounted cost therefore appears in
 * the labels from the next frame on.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;
using PrilaVo.AdvertisingManager;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles.Items;

namespace GladiatorMainMenu
{
    public class NotEnoughTicketsPanel : MonoBehaviour
    {
        [SerializeField]
        private int ticketCost;

        [SerializeField]
        private Text[] ticketCostTexts;


        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button buyGoldButton;

        [SerializeField]
        private Button buyTicketButton;

        [SerializeField]
        private Button toArenaButton;

        [SerializeField]
        private Button gainForAdsButton;

        [SerializeField]
        private RectTransform[] hideOnFullEnergy;

        [SerializeField]
        private RectTransform prefabDeficitGold;

        [SerializeField]
        private Color astrologyColor;

        private void Start()
        {
            Init();
            Update();

            // Each active discount booster transforms the cost in turn, so several boosters
            // compound. The result is truncated to int after each one.
            if (PlayerDataManager.GetBoosterProperty(BoosterType.AstrologerDiscountTourTicketPrice).Count > 0)
            {
                foreach (var boost in PlayerDataManager.GetBoosterProperty(BoosterType
                    .AstrologerDiscountTourTicketPrice))
                {
                    ticketCost = (int)boost.BoosterProfile.BoosterModel.GetBoostValue(ticketCost);
                }
            }
        }

        private void Init()
        {
            InitCommandButtons();
            InitCostTicketCostTexts();
        }

        private void InitCommandButtons()
        {
            buyGoldButton.onClick.AddListener(BuyGoldButtonOnClick);
            buyTicketButton.onClick.AddListener(BuyTicketButtonOnClick);
            gainForAdsButton.onClick.AddListener(GainForAdsButtonOnClick);
            closeButton.onClick.AddListener(Close);
        }

        private void BuyGoldButtonOnClick()
        {
            // The deficit is the cost minus current gold. For example, a cost of 500 with 320 gold
            // gives 180. The button is only shown while gold is below the cost, so the deficit is
            // positive whenever the button can be clicked.
            InAppsManager.difficitGold = ticketCost - GameData.GetGameData().CurrentGold;
            InAppsManager.showDificitGoldMessage = true;

            Instantiate(prefabDeficitGold);
        }

        private void BuyTicketButtonOnClick()
        {
            // This guard keeps gold from going negative, because button visibility only changes on
            // the next Update.
            if (GameData.GetGameData().CurrentGold < ticketCost)
                return;

            // Gold is deducted before one energy is granted. Both GameData and tournament progress
            // are then saved, so the spend and the gain are persisted together.
            GameData.GetGameData().CurrentGold -= ticketCost;
            PlayerDataManager.AddTournamentEnergyUser(1, true);
            MediatorUnityAnalytics.SendEvent("tournament_buy_energy", null);
            GameData.GetGameData().Save();
            PlayerDataManager.SaveProgress();
        }
        
        private void GainForAdsButtonOnClick()
        {
            AdsManager.Instance.ShowRewardedVideo(OnCompleteAds, UnityPlacementIDs.getBattlePass);
        }
        
        /// <summary>
        /// Reward callback for the ad: it grants one energy and closes the panel once that brings
        /// energy up to the maximum.
        /// </summary>
        private void OnCompleteAds()
        {
            PlayerDataManager.AddTournamentEnergyUser(1, true);
            GameData.GetGameData().Save();
            PlayerDataManager.SaveProgress();

            if (FullEnergy())
                Close();
        }

        private void Close()
        {
            MainMenuManager.Inst.ShowPrevWindow();
        }

        private void InitCostTicketCostTexts()
        {
            foreach (var ticketCostText in ticketCostTexts)
            {
                // N0 formats with group separators and no decimals; in an English culture, 1500
                // shows as "1,500". The labels take astrologyColor while any discount booster is
                // active.
                ticketCostText.text = $"{ticketCost:N0}";
                if (PlayerDataManager.GetBoosterProperty(BoosterType.AstrologerDiscountTourTicketPrice).Count > 0)
                {
                    ticketCostText.color = astrologyColor;
                }
            }
        }

        private bool FullEnergy()
        {
            // Energy counts as full at or above EnergyMax.
            return PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy >=
                   PlayerDataManager.GetProfileTournament().TournamentSettingsModel.EnergyMax;
        }

        /// <summary>
        /// Runs every frame and is also called once directly from Start, before the first frame.
        /// </summary>
        private void Update()
        {
            UpdateCommandButtons();
            UpdateHideOnFullEnergyObjects();
            InitCostTicketCostTexts();
        }

        private void UpdateCommandButtons()
        {
            UpdateCommandButtonsActivity();
        }

        private void UpdateCommandButtonsActivity()
        {
            // Exactly one of the two purchase buttons is active at a time. For example, 499 gold
            // against a cost of 500 shows buy-gold and hides buy-ticket.
            var hasNotMoney = GameData.GetGameData().CurrentGold < ticketCost;
            buyGoldButton.gameObject.SetActive(hasNotMoney);
            buyTicketButton.gameObject.SetActive(!hasNotMoney);
            UpdateAdsButtonActivity();
        }
        
        private void UpdateAdsButtonActivity()
        {
            var adsReady = AdsManager.Instance.IsReadyRewardedVideo(UnityPlacementIDs.rewardedVideo);
            gainForAdsButton.gameObject.SetActive(adsReady);
        }

        private void UpdateHideOnFullEnergyObjects()
        {
            // This is true exactly when FullEnergy would be false.
            var enabled = PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy <
                   PlayerDataManager.GetProfileTournament().TournamentSettingsModel.EnergyMax;

            foreach (var hideObject in hideOnFullEnergy)
            {
                hideObject.gameObject.SetActive(enabled);
            }
        }

        private string ConvertToString(int seconds)
        {
            return $"{(int)(seconds / 60):00}:{(int)(seconds % 60):00}";
        }
    }
}
