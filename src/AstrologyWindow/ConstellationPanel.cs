/*
 * Drives a constellation browser. Init loads the daily quest settings and saved progress, then
 * opens the constellation that holds the current progress day with its current star preselected.
 * Each page instantiates a constellation prefab, collects its StarButton children, subscribes to
 * them, and marks each star's status by comparing the shown constellation with the current one.
 * The previous and next buttons step the page, and the info button and star clicks reach listeners
 * through OnConstellationSelected and OnStarSelected. Init must run before anything else, because
 * every path reads the loaded settings and data.
 */
using System;
using System.Collections.Generic;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
    public class ConstellationPanel : MonoBehaviour
    {
        [SerializeField]
        private RectTransform selectionFramePrefab;
        /// <summary>
        /// There is a single selection frame. It is created lazily and afterwards reparented from
        /// star to star.
        /// </summary>
        private RectTransform selectionFrameInstance;
        [SerializeField]
        private Button prevButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Text constellationNameText;
        [SerializeField]
        private Button constellationInfoButton;
        [SerializeField]
        private RectTransform constellationContainer;

        private int selectedConstellationIndex;
        private ConstellationProfile selectedConstellationProfile;
        private GameObject selectedConstellationInstance;
        private DailyQuestSettingModel dailyQuestSettings;
        private DailyQuestDataProperty dailyQuestData;
        /// <summary>
        /// This is the chosen star's index within its constellation, and -1 means no star has been
        /// chosen. It is only meaningful together with lastConstellationIndexWhereStarSelected.
        /// </summary>
        private int selectedStarIndex = -1;
        /// <summary>
        /// This is the constellation in which selectedStarIndex was chosen. The star is highlighted
        /// again only when this constellation is shown.
        /// </summary>
        private int lastConstellationIndexWhereStarSelected = -1;
        private List<StarButton> constellationStarButtons = new List<StarButton>();

        /// <summary>
        /// Raised with the constellation index and the star index when a different star is picked.
        /// </summary>
        public event Action<int, int> OnStarSelected;
        public event Action<int> OnConstellationSelected;

        public void Init()
        {
            InitSettings();
            InitDailyQuestData();
            InitCommandButtons();

            // The opening page and the preselected star both come from the progress day, so the
            // first page shown highlights today's star.
            int progressDay = dailyQuestData.ProgressDay;
            selectedStarIndex = dailyQuestSettings.GetIndexInConstellationByProgress(progressDay);
            lastConstellationIndexWhereStarSelected = dailyQuestSettings.GetConstellationIndexByProgress(progressDay);
            SetConstellation(dailyQuestSettings.GetConstellationIndexByProgress(progressDay));
            UpdateCommandButtons();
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
            prevButton.onClick.AddListener(PreviousConstellation);
            nextButton.onClick.AddListener(NextConstellation);
            constellationInfoButton.onClick.AddListener(SelectConstellation);
        }

        /// <summary>
        /// This relies on UpdateCommandButtons having disabled the button at the last index, which
        /// keeps the index inside the profile list.
        /// </summary>
        private void NextConstellation()
        {
            selectedConstellationIndex++;
            SetConstellation(selectedConstellationIndex);
            UpdateCommandButtons();
        }

        private void PreviousConstellation()
        {
            selectedConstellationIndex--;
            SetConstellation(selectedConstellationIndex);
            UpdateCommandButtons();
        }

        private void SelectConstellation()
        {
            OnConstellationSelected?.Invoke(selectedConstellationIndex);
        }

        /// <summary>
        /// With four profiles, index 0 enables only next, and index 3 enables only previous.
        /// </summary>
        private void UpdateCommandButtons()
        {
            prevButton.interactable = selectedConstellationIndex > 0;
            nextButton.interactable = selectedConstellationIndex < dailyQuestSettings.ConstellationProfiles.Count - 1;
        }

        /// <summary>
        /// Destroys the old instance, instantiates the new prefab under the container, shows the
        /// localized name, then rebuilds the star buttons from the new instance.
        /// </summary>
        private void SetConstellation(int constellationIndex)
        {
            if (selectedConstellationInstance != null)
            {
                Destroy(selectedConstellationInstance);
            }

            selectedConstellationIndex = constellationIndex;
            selectedConstellationProfile = dailyQuestSettings.GetConstellationProfileByIndex(constellationIndex);
            selectedConstellationInstance = Instantiate(selectedConstellationProfile.GetPrefab(), constellationContainer.transform);
            constellationNameText.text = XLocalization.Get(selectedConstellationProfile.Name);

            AspectRatioFitter aspectRatioFitter = selectedConstellationInstance.GetComponent<AspectRatioFitter>();
            if (aspectRatioFitter != null)
            {
                aspectRatioFitter.aspectRatio *= 1.001f;
            }

            UpdateStarButtons();
        }

        /// <summary>
        /// Handlers are removed from the previous buttons before the list is rebuilt, so buttons of
        /// a destroyed instance no longer call this panel.
        /// </summary>
        public void UpdateStarButtons()
        {
            foreach (StarButton starButton in constellationStarButtons)
            {
                starButton.Selected -= StarButtonSelected;
            }
            constellationStarButtons.Clear();

            foreach (StarButton starButton in selectedConstellationInstance.GetComponentsInChildren<StarButton>())
            {
                constellationStarButtons.Add(starButton);
                starButton.Selected += StarButtonSelected;
            }

            // The stored star is highlighted only on the page where it was chosen; other pages
            // show no selected star.
            if (selectedStarIndex >= 0 && selectedConstellationIndex == lastConstellationIndexWhereStarSelected)
            {
                StarButton selectedStar = constellationStarButtons[selectedStarIndex];
                // Select raises Selected, which reaches StarButtonSelected. That handler returns
                // early when the button's index equals this list position, so no OnStarSelected
                // event is raised.
                selectedStar.Select();
                // The frame is a child of a star, so destroying the previous constellation
                // instance destroys it too. Unity's null check then reports it missing, and a new
                // frame is created.
                if (selectionFrameInstance == null)
                {
                    selectionFrameInstance = Instantiate(selectionFramePrefab, selectedStar.transform);
                }
            }

            UpdateStarButtonsStatus();
        }

        /// <summary>
        /// Statuses are set relative to the constellation holding today's progress: earlier
        /// constellations are all Rewarded and later ones all None. In the current constellation,
        /// with current star 2, stars 0 and 1 are Rewarded, star 2 takes the saved quest status,
        /// and the rest are None.
        /// </summary>
        private void UpdateStarButtonsStatus()
        {
            int currentConstellationIndex = dailyQuestSettings.GetConstellationIndexByProgress(dailyQuestData.ProgressDay);

            if (selectedConstellationIndex < currentConstellationIndex)
            {
                foreach (StarButton starButton in constellationStarButtons)
                {
                    starButton.SetStatus(DailyQuestStatusType.Rewarded);
                }
            }

            if (selectedConstellationIndex == currentConstellationIndex)
            {
                int currentStarIndex = dailyQuestSettings.GetIndexInConstellationByProgress(dailyQuestData.ProgressDay);
                for (int i = 0; i < constellationStarButtons.Count; i++)
                {
                    if (i < currentStarIndex)
                    {
                        constellationStarButtons[i].SetStatus(DailyQuestStatusType.Rewarded);
                    }
                    else if (i == currentStarIndex)
                    {
                        constellationStarButtons[i].SetStatus(dailyQuestData.DailyQuestStatusType);
                    }
                    else
                    {
                        constellationStarButtons[i].SetStatus(DailyQuestStatusType.None);
                    }
                }
            }

            if (selectedConstellationIndex > currentConstellationIndex)
            {
                foreach (StarButton starButton in constellationStarButtons)
                {
                    starButton.SetStatus(DailyQuestStatusType.None);
                }
            }
        }

        /// <summary>
        /// Clicking the star that is already chosen, in the same constellation, does nothing, so
        /// listeners are not notified again.
        /// </summary>
        private void StarButtonSelected(StarButton starButton)
        {
            if (lastConstellationIndexWhereStarSelected == selectedConstellationIndex && selectedStarIndex == starButton.index)
            {
                return;
            }

            if (selectionFrameInstance == null)
            {
                selectionFrameInstance = Instantiate(selectionFramePrefab, starButton.transform);
            }
            else
            {
                // SetParent keeps world position by default, so the old local offset is saved and
                // reapplied to keep the frame at the same offset on the new star.
                Vector3 localPosition = selectionFrameInstance.localPosition;
                selectionFrameInstance.transform.SetParent(starButton.transform);
                selectionFrameInstance.transform.localPosition = localPosition;
            }

            selectedStarIndex = starButton.index;
            lastConstellationIndexWhereStarSelected = selectedConstellationIndex;
            OnStarSelected?.Invoke(selectedConstellationIndex, selectedStarIndex);
        }
    }
}
