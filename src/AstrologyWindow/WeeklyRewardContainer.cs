/*
 * Shows a constellation's weekly reward, with one reward element per currency entry, and manages
 * its collect button. ShowConstellationReward stores the index, activates the panel and destroys
 * the elements from the previous call. It then builds new elements from the weekly reward profile
 * and sets the button from progress and received state. The collect button calls the parent
 * panel's CollectWeeklyReward, then redraws for the stored index. Init must run first.
 */
using System.Collections.Generic;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
    public class WeeklyRewardContainer : MonoBehaviour
    {
        [SerializeField]
        private GladiatorMainMenu.RewardElement rewardElementPrefab;
        [SerializeField]
        private Text rewardText;
        [SerializeField]
        private RectTransform rewardContainer;
        [SerializeField]
        private Button collectWeeklyRewardButton;

        private DailyQuestSettingModel dailyQuestSettings;
        private DailyQuestDataProperty dailyQuestData;
        private AstrologyDescriptionPanel astrologyDescriptionPanel;
        private int selectedConstellationIndex;
        /// <summary>
        /// Holds the elements created by the last ShowConstellationReward call; the next call
        /// destroys them.
        /// </summary>
        private List<GladiatorMainMenu.RewardElement> rewardElementInstances = new List<GladiatorMainMenu.RewardElement>();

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
            collectWeeklyRewardButton.onClick.AddListener(astrologyDescriptionPanel.CollectWeeklyReward);
            // This runs after the parent's handler, so the redraw reflects the collected state.
            collectWeeklyRewardButton.onClick.AddListener(UpdatePanel);
        }

        private void UpdatePanel()
        {
            ShowConstellationReward(selectedConstellationIndex);
        }

        public void ShowConstellationReward(int constellationIndex)
        {
            selectedConstellationIndex = constellationIndex;
            gameObject.SetActive(true);

            // Iterates backwards so that RemoveAt does not shift entries still to be visited.
            for (int i = rewardElementInstances.Count - 1; i >= 0; i--)
            {
                Destroy(rewardElementInstances[i].gameObject);
                rewardElementInstances.RemoveAt(i);
            }

            RewardProfile rewardProfile = dailyQuestSettings.GetWeeklyRewardProfileByIndex(constellationIndex);
            foreach (CurrencyProperty currency in rewardProfile.RewardModel.CurrencyReward)
            {
                GladiatorMainMenu.RewardElement rewardElement = Instantiate(rewardElementPrefab, rewardContainer);
                rewardElement.Init(currency);
                rewardElementInstances.Add(rewardElement);
            }

            int currentConstellationIndex = dailyQuestSettings.GetConstellationIndexByProgress(dailyQuestData.ProgressDay);
            bool isConstellationPassed = constellationIndex < currentConstellationIndex;
            bool isRewardReceived = dailyQuestData.IsRewardReceiveWeeklyByIndex(constellationIndex);

            // The button hides once the reward is received and is clickable only for
            // constellations already passed. With current constellation 2, unclaimed index 1 is
            // clickable, while unclaimed index 2 is visible but disabled.
            collectWeeklyRewardButton.gameObject.SetActive(!isRewardReceived);
            collectWeeklyRewardButton.interactable = isConstellationPassed && !isRewardReceived;
        }

        public void HideStarReward()
        {
            gameObject.SetActive(false);
        }
    }
}
