/*
 * Switches one window between a rewards view and a leaderboard view. Awake wires the two toggle
 * buttons, fills the reward panel from the arena profile's rating rewards and the rating panel
 * with the ArenaGloryLeaderboard id, then shows the mode set in the inspector. Each switch updates
 * panel visibility, leaves visible only the button that leads to the other view, and pushes that
 * view's header settings to the main menu.
 */
using System;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class DeathMatchRatingWindow : MonoBehaviour
    {

        [SerializeField]
        private TournamentRewardPanel rewardPanel;

        [SerializeField]
        private TournamentRatingPanel ratingPanel;

        [SerializeField]
        private HeaderElementsControl rewardPanelHeaderParams;
        [SerializeField]
        private HeaderElementsControl ratingPanelHeaderParams;

        [SerializeField]
        private Button toRatingButton;

        [SerializeField]
        private Button toRewardsButton;

        /// <summary>
        /// Serialized, so the inspector value picks the view shown first.
        /// </summary>
        [SerializeField]
        private RatingWindowViewMode viewMode;

        private void Awake()
        {
            Init();
            UpdateWindow();
        }

        private void Init()
        {
            InitCommandButtons();
            InitPanels();
        }

        private void InitCommandButtons()
        {
            toRatingButton.onClick.AddListener(OnClickRatingButton);
            toRewardsButton.onClick.AddListener(OnClickRewardsButton);
        }

        private void InitPanels()
        {
            var model = PlayerDataManager.GetProfileArena();
            rewardPanel.Init(model.ArenaSettingsModel.RatingRewardProperties);
            // The string is the leaderboard id handed to the rating panel.
            ratingPanel.Init("ArenaGloryLeaderboard");
        }

        private void OnClickRatingButton()
        {
            viewMode = RatingWindowViewMode.Rating;
            UpdateWindow();
        }

        private void OnClickRewardsButton()
        {
            viewMode = RatingWindowViewMode.Reward;
            UpdateWindow();
        }

        /// <summary>
        /// The three steps read only viewMode, so their order does not matter.
        /// </summary>
        private void UpdateWindow()
        {

            UpdatePanel();
            UpdateCommandButtonsAvailability();
            UpdateHeaderParams();

        }

        private void UpdatePanel()
        {

            switch (viewMode)
            {

                case RatingWindowViewMode.Rating:
                    rewardPanel.gameObject.SetActive(false);
                    ratingPanel.gameObject.SetActive(true);
                    break;

                case RatingWindowViewMode.Reward:
                    rewardPanel.gameObject.SetActive(true);
                    ratingPanel.gameObject.SetActive(false);
                    break;

                default:
                    // Reached only if viewMode holds a value outside the enum, such as an
                    // out-of-range serialized integer.
                    throw new ArgumentOutOfRangeException();
            }

        }

        private void UpdateCommandButtonsAvailability()
        {

            switch(viewMode)
            {

                case RatingWindowViewMode.Rating:
                    // The button for the active view is hidden, so the visible button always leads
                    // to the other view.
                    toRatingButton.gameObject.SetActive(false);
                    toRewardsButton.gameObject.SetActive(true);
                    break;

                case RatingWindowViewMode.Reward:
                    toRatingButton.gameObject.SetActive(true);
                    toRewardsButton.gameObject.SetActive(false);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        private void UpdateHeaderParams()
        {

            switch(viewMode)
            {

                case RatingWindowViewMode.Rating:
                    // The header follows the view, so it is reapplied on every switch.
                    MainMenuManager.Inst.SetHeaderElements(ratingPanelHeaderParams);
                    break;

                case RatingWindowViewMode.Reward:
                    MainMenuManager.Inst.SetHeaderElements(rewardPanelHeaderParams);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// The field is serialized by value (Rating = 0, Reward = 1), so reordering these members
        /// changes which view a saved inspector value selects.
        /// </summary>
        private enum RatingWindowViewMode
        {
            Rating, Reward
        }
    }
}
