/*
 * Drives tutorials in the main menu and lets an unfinished one resume after a restart. Start does
 * nothing when TutorialProgress is above zero. Otherwise it restores a saved profile and step from
 * PlayerPrefs and, after 0.1 s, starts either that tutorial or the first uncompleted one from
 * tutorialIds. Each started step overwrites the saved record, and EndTutorial deletes it.
 */
using GladiatorMainMenu;
using UnityEngine;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;

namespace NorvoLor
{
    public class MenuTutorialController : TutorialController
    {
        /// <summary>
        /// The saved value has the form "profileId|stepIndex", for example "12|3".
        /// </summary>
        public static string savedTutorialDataKey = "TutorialSavedData";

        public void Start()
        {
            if (GameData.GetGameData().TutorialProgress > 0) return;
            LoadUncompletedTutorial();
            Invoke("StartDelayed", 0.1f);
        }

        private void LoadUncompletedTutorial()
        {
            string savedData = PlayerPrefs.GetString(savedTutorialDataKey, string.Empty);
            if (!string.IsNullOrEmpty(savedData))
            {
                string[] data = savedData.Split('|');
                int profileIndex = 0;
                // A part that cannot be parsed, or an unknown profile, leaves tutorialProfile
                // null, so StartDelayed falls back to InitTutorial.
                if (!int.TryParse(data[0], out profileIndex))
                    return;
                int stepIndex = 0;
                if (!int.TryParse(data[1], out stepIndex))
                    return;
                tutorialProfile = EntityProfilesDb.GetProfile(profileIndex) as TutorialProfile;
                if (tutorialProfile == null)
                    return;
                currentStepIndex = stepIndex;
                tutorialUi.gameObject.SetActive(true);
                RestoreDesiredPanel();
            }
        }

        private void RestoreDesiredPanel()
        {
            if (MainMenuManager.Inst != null)
            {
                // currentStepIndex comes from the saved record, which may hold a configured
                // SaveStepId rather than the step that was actually running.
                var lastPanel = tutorialProfile.TutorialModel.TutorialSteps[currentStepIndex].ManageablePanelType;
                MainMenuManager.Inst.ShowWindow(lastPanel, null);
            }
        }

        private void StartDelayed()
        {
            if (tutorialProfile == null)
                InitTutorial();

            if (tutorialProfile != null)
                StartTutorial();
        }

		public override void InitTutorial()
		{
			// Picks the first id in tutorialIds that is not marked completed; when all of them are
			// completed, the tutorial UI is hidden.
			foreach (var id in tutorialIds)
			{
				if (!Game.Framework.Systems.PlayerDataManager.IsCompletedTutorial(id))
				{
					tutorialProfile = EntityProfilesDb.GetProfile(id) as TutorialProfile;
					tutorialUi.gameObject.SetActive(true);
					break;
				}
			}

			if (tutorialProfile == null)
			{
				tutorialUi.gameObject.SetActive(false);
			}
		}

        protected override void StartStep(TutorialStep step)
        {
            SaveUncompletedTutorialData(step);
            base.StartStep(step);
        }

        private void SaveUncompletedTutorialData(TutorialStep step)
        {
            // A SaveStepId of -1 or less resumes at the current step. Any other value resumes at
            // that configured step: SaveStepId 2 saves "id|2" even while step 5 is running.
            int dataStepIndex = step.Property.SaveStepId > -1 ? step.Property.SaveStepId : currentStepIndex;
            string stepData = string.Format("{0}|{1}", tutorialProfile.Id, dataStepIndex);
            PlayerPrefs.SetString(savedTutorialDataKey, stepData);
        }

        public override void EndTutorial()
        {
            PlayerPrefs.DeleteKey(savedTutorialDataKey);
            base.EndTutorial();
        }
    }
}
