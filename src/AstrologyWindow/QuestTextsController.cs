/*
 * Fills the quest text panel for one day of a constellation. ShowDescription writes the day label
 * and classifies the day as passed, current or future against today's progress. It then shows a
 * completed text, the current quest or a complete-previous prompt. For the current day, the first
 * active daily quest is shown if there is one; otherwise the saved quest status decides the texts.
 * Init must run before ShowDescription.
 */
using System;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
    public class QuestTextsController : MonoBehaviour
    {
        [SerializeField]
        private Text astrologyText;
        [SerializeField]
        private Text dayText;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private Text goalText;
        [SerializeField]
        private Text goalDescriptionText;
        [SerializeField]
        private Color goalNotCompletedColor;
        [SerializeField]
        private Color goalCompletedColor;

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

        public void ShowDescription(int constellationIndex, int dayIndex)
        {
            gameObject.SetActive(true);
            // The day label is one-based: dayIndex 0 shows the localized day word followed by 1.
            dayText.text = string.Format("{0} {1}", XLocalization.Get("day"), dayIndex + 1);

            int currentConstellationIndex = dailyQuestSettings.GetConstellationIndexByProgress(dailyQuestData.ProgressDay);
            int currentDayIndex = dailyQuestSettings.GetIndexInConstellationByProgress(dailyQuestData.ProgressDay);

            // Exactly one of the three flags is true. With today at constellation 1, day 3:
            // constellation 0 is passed, day 2 of constellation 1 is passed, day 3 is current, and
            // day 4 or any later constellation is future.
            bool isPassed = currentConstellationIndex > constellationIndex
                || currentConstellationIndex == constellationIndex && dayIndex < currentDayIndex;
            bool isCurrent = currentConstellationIndex == constellationIndex && dayIndex == currentDayIndex;
            bool isFuture = !isPassed && !isCurrent;

            if (isPassed)
            {
                descriptionText.text = XLocalization.Get("astrologer@completed");
                SetGoalVisible(false);
            }

            if (isCurrent)
            {
                ShowCurrentQuest();
            }

            if (isFuture)
            {
                descriptionText.text = XLocalization.Get("astrologer@completePrev");
                SetGoalVisible(false);
            }
        }

        private void ShowCurrentQuest()
        {
            // Takes the first entry of the static active quest list; only that quest is shown.
            DailyQuestSystem.DailyQuest activeQuest = DailyQuestSystem.DailyQuest.activeDailyQuests.Count > 0
                ? DailyQuestSystem.DailyQuest.activeDailyQuests[0]
                : null;

            // A running quest shows its name and description in the not-completed color.
            if (activeQuest != null)
            {
                descriptionText.text = XLocalization.Get(activeQuest.Profile.Name);
                goalDescriptionText.text = XLocalization.Get(activeQuest.Profile.Description);
                goalDescriptionText.color = goalNotCompletedColor;
                SetGoalVisible(true);
                return;
            }

            // With no active quest, the saved status chooses the texts. InProgress and Unknown
            // leave the texts and goal visibility as they were.
            switch (dailyQuestData.DailyQuestStatusType)
            {
                case DailyQuestStatusType.None:
                    descriptionText.text = XLocalization.Get("astrologer@comingSoon");
                    SetGoalVisible(false);
                    break;
                case DailyQuestStatusType.InProgress:
                    break;
                case DailyQuestStatusType.Completed:
                    // For Completed, the quest profile is looked up by its saved id, and its name
                    // is shown beside the completed text in the completed color.
                    DailyQuestProfile questProfile = EntityProfilesDb.GetProfile(dailyQuestData.QuestId) as DailyQuestProfile;
                    descriptionText.text = XLocalization.Get(questProfile.Name);
                    goalDescriptionText.text = XLocalization.Get("astrologer@completed");
                    goalDescriptionText.color = goalCompletedColor;
                    SetGoalVisible(true);
                    break;
                case DailyQuestStatusType.Rewarded:
                    descriptionText.text = XLocalization.Get("astrologer@completed");
                    SetGoalVisible(false);
                    break;
                case DailyQuestStatusType.Unknown:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The astrology, goal and goal description texts are always toggled together.
        /// </summary>
        private void SetGoalVisible(bool visible)
        {
            astrologyText.gameObject.SetActive(visible);
            goalText.gameObject.SetActive(visible);
            goalDescriptionText.gameObject.SetActive(visible);
        }

        public void HideDescription()
        {
            gameObject.SetActive(false);
        }
    }
}
