/*
 * Fills a constellation info panel. Init loads the daily quest settings and saved data.
 * ShowDescription activates the panel and shows the localized constellation name with a goal line
 * chosen by whether that constellation's weekly reward was received, and HideDescription
 * deactivates the panel.
 */
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
    public class ConstellationTextsController : MonoBehaviour
    {
        [SerializeField]
        private Text constellationNameText;
        [SerializeField]
        private Text goalDescriptionText;

        private DailyQuestSettingModel dailyQuestSettings;
        private DailyQuestDataProperty dailyQuestData;

        public void Init()
        {
            InitSettings();
            InitDailyQuestData();
        }

        private void InitSettings()
        {
            dailyQuestSettings = PlayerDataManager.GetDailyQuestSettingProfile().DailyQuestSettingModel;
        }

        private void InitDailyQuestData()
        {
            dailyQuestData = PlayerDataManager.GetDailyQuestData();
        }

        public void ShowDescription(int constellationIndex)
        {
            gameObject.SetActive(true);

            ConstellationProfile constellationProfile = dailyQuestSettings.GetConstellationProfileByIndex(constellationIndex);
            constellationNameText.text = XLocalization.Get(constellationProfile.Name);

            // The text depends only on whether this index's weekly reward was received, not on the
            // current progress day.
            goalDescriptionText.text = dailyQuestData.IsRewardReceiveWeeklyByIndex(constellationIndex)
                ? XLocalization.Get("astrologer@completed")
                : XLocalization.Get("astrologer@getWeeklyReward");
        }

        public void HideDescription()
        {
            gameObject.SetActive(false);
        }
    }
}
