/*
 * Shows the reward for one star of a constellation, with widgets that match the star's state
 * relative to today's progress. ShowStarReward stores the indices and hides everything. It then
 * either shows a placeholder for constellations too far ahead, or shows the first booster's icon
 * and description and chooses among the collect button, the complete-quest text and the booster
 * time-left panel. The collect button calls the parent panel's CollectDailyReward, then redraws
 * with the stored indices. Init must run before ShowStarReward.
 */
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
    public class DailyQuestRewardContainer : MonoBehaviour
    {
        [SerializeField]
        private Text rewardText;
        [SerializeField]
        private Text rewardDescriptionText;
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private Button collectDailyRewardButton;
        [SerializeField]
        private Text completeQuestText;
        [SerializeField]
        private ActiveBoosterTimeLeftPanel activeBoosterTimeLeftPanel;
        [SerializeField]
        private RectTransform unknownFuturePanel;

        private DailyQuestSettingModel dailyQuestSettings;
        private DailyQuestDataProperty dailyQuestData;
        private AstrologyDescriptionPanel astrologyDescriptionPanel;
        /// <summary>
        /// These are the indices last passed to ShowStarReward, which UpdatePanel reuses after a
        /// collect.
        /// </summary>
        private int selectedConstellationIndex;
        private int selectedStarIndex;

        public void Init(AstrologyDescriptionPanel parentPanel)
        {
            astrologyDescriptionPanel = parentPanel;
            InitSettings();
            InitDailyQuestData();
            InitCommandButtons();
        }

        private void InitSettings()
        {
            dailyQuestSettings = PlayerDataManager.GetDailyQuestSettingProfile().DailyQuestSettingModel;
        }

        private void InitDailyQuestData()
        {
            dailyQuestData = PlayerDataManager.GetDailyQuestData();
        }

        private void InitCommandButtons()
        {
            collectDailyRewardButton.onClick.AddListener(astrologyDescriptionPanel.CollectDailyReward);
            // This listener is added after the parent's handler, and UnityEvent listeners run in
            // the order added, so the redraw sees the state after collecting.
            collectDailyRewardButton.onClick.AddListener(UpdatePanel);
        }

        private void UpdatePanel()
        {
            ShowStarReward(selectedConstellationIndex, selectedStarIndex);
        }

        public void ShowStarReward(int constellationIndex, int starIndex)
        {
            selectedConstellationIndex = constellationIndex;
            selectedStarIndex = starIndex;

            int progressDay = dailyQuestData.ProgressDay;
            int currentConstellationIndex = dailyQuestSettings.GetConstellationIndexByProgress(progressDay);
            int currentStarIndex = dailyQuestSettings.GetIndexInConstellationByProgress(progressDay);

            // Hides both this panel and the placeholder, so each branch below starts from a hidden
            // state.
            HideStarReward();

            // At most two constellations ahead are revealed. With current constellation 1, index 3
            // shows its reward and index 4 shows the placeholder.
            if (constellationIndex > currentConstellationIndex + 2)
            {
                unknownFuturePanel.gameObject.SetActive(true);
                return;
            }

            gameObject.SetActive(true);

            RewardProfile rewardProfile = dailyQuestSettings.GetDayRewardProfileByIndex(constellationIndex, starIndex);
            // Only the first booster of the reward is displayed.
            BoosterProfile boosterProfile = rewardProfile.RewardModel.BoosterProfiles[0];
            rewardDescriptionText.text = XLocalization.Get(boosterProfile.Description);
            rewardIcon.sprite = boosterProfile.GetSprite(SpriteUsageTypes.Icon);

            // For today's star, the collect button appears only when the quest is Completed;
            // otherwise the complete-quest text appears.
            bool isCurrentStar = currentConstellationIndex == constellationIndex && currentStarIndex == starIndex;
            if (isCurrentStar)
            {
                bool canCollect = dailyQuestData.DailyQuestStatusType == DailyQuestStatusType.Completed;
                SetStateWidgets(canCollect, !canCollect, false);
                return;
            }

            // Stars one or two days before today show the booster time-left panel if a booster
            // from this reward is active. For example, progress day 10 covers star days 9 and 8.
            int starProgressDay = dailyQuestSettings.GetProgressByIndex(constellationIndex, starIndex);
            if (starProgressDay == progressDay - 1 || starProgressDay == progressDay - 2)
            {
                BoosterProperty activeBooster = PlayerDataManager.GetFirstBoosterPropertyInReward(rewardProfile);
                SetStateWidgets(false, false, activeBooster != null);
                if (activeBooster != null)
                {
                    activeBoosterTimeLeftPanel.Init(activeBooster.BoosterProfile);
                }
            }
            else
            {
                // Other stars show the complete-quest text only when they lie in the future; older
                // stars show no state widget.
                SetStateWidgets(false, starProgressDay > progressDay, false);
            }
        }

        private void SetStateWidgets(bool showCollectButton, bool showCompleteQuestText, bool showBoosterTimeLeft)
        {
            collectDailyRewardButton.gameObject.SetActive(showCollectButton);
            completeQuestText.gameObject.SetActive(showCompleteQuestText);
            activeBoosterTimeLeftPanel.gameObject.SetActive(showBoosterTimeLeft);
        }

        public void HideStarReward()
        {
            gameObject.SetActive(false);
            unknownFuturePanel.gameObject.SetActive(false);
        }
    }
}
