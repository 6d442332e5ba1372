/*
 * A window with two views: a rating list and a reward table. Awake wires the two tab buttons, sets
 * the tournament icon, and passes the current tournament settings to both panels. It then applies
 * the serialized viewMode. Every mode change updates three things together: which panel is
 * visible, which tab button is visible, and the header elements on MainMenuManager. Each of the
 * three switches throws for a mode outside the enum.
 */
using System;
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class RatingWindow : MonoBehaviour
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

        [SerializeField]
        private Image tournamentIcon;

        /// <summary>
        /// The starting view is set in the inspector, and the tab buttons overwrite it.
        /// </summary>
        [SerializeField]
        private RatingWindowViewMode viewMode;

        private void Awake()
        {
            // Init must come before UpdateWindow so that both panels are initialized before one of
            // them is deactivated.
            Init();
            UpdateWindow();
        }

        private void Init()
        {
            InitCommandButtons();
            InitTournamentIcon();
            InitPanels();
        }

        private void InitCommandButtons()
        {
            toRatingButton.onClick.AddListener(OnClickRatingButton);
            toRewardsButton.onClick.AddListener(OnClickRewardsButton);
        }

        private void InitTournamentIcon()
        {
            var tournamentProfile = PlayerDataManager.GetProfileTournament();
            tournamentIcon.sprite = tournamentProfile.GetSprite(PeldaTia.Framework.Data.Properties.SpriteUsageTypes.CloudImage);
        }

        private void InitPanels()
        {
            var tournamentProfile = PlayerDataManager.GetProfileTournament();
            rewardPanel.Init(tournamentProfile.TournamentSettingsModel.RatingRewardProperties);
            // The rating panel reads its leaderboard name in Start. Setting it here in Awake
            // therefore comes before that request, replacing the panel's serialized default name.
            ratingPanel.Init(tournamentProfile.TournamentSettingsModel.LeaderBoardName);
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
        /// Panel visibility, buttons and header are always switched together so that they stay
        /// consistent with viewMode.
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
                    // This is only reached if viewMode holds a value outside the enum.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UpdateCommandButtonsAvailability()
        {
            switch (viewMode)
            {
                case RatingWindowViewMode.Rating:
                    // Only the button that leads to the other view is shown.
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
            switch (viewMode)
            {
                case RatingWindowViewMode.Rating:
                    // The header configuration is chosen per view and applied through
                    // MainMenuManager.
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
        /// Serialized through the viewMode field, so the member order decides the stored values.
        /// </summary>
        private enum RatingWindowViewMode
        {
            Rating,
            Reward
        }
    }
}
