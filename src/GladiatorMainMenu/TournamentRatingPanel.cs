/*
 * A leaderboard panel. Start hides the pinned player row and checks the PlayFab connection. If not
 * connected, it shows the spinner and waits on CloudSaver's static connect and fail events;
 * otherwise it requests at once. Each request fetches the top entries and the player's own entry
 * in parallel. When both succeed, the list is rebuilt and the player row filled; otherwise an
 * error dialog is shown. setPlayerData makes the player row come from the top list when the player
 * appears there, and from the around-player entry otherwise.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

namespace GladiatorMainMenu
{
    public class TournamentRatingPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject loadingSpinner;

        [SerializeField]
        private TournamentRatingElement ratingElementPrefab;

        [SerializeField]
        private RectTransform ratingItemsContainer;

        private PlayerLeaderboardEntry playerLeaderboardEntry;

        private List<PlayerLeaderboardEntry> topLeaderboardEntries;

        [SerializeField]
        private TournamentRatingElement playerRatingElement;
        /// <summary>
        /// This default is replaced by Init, which runs before Start.
        /// </summary>
        [SerializeField]
        private string statisticName = "ArenaGloryLeaderboard";

        [SerializeField]
        private int maxPlayers = 100;

        /// <summary>
        /// Guards the static event handlers against being added twice or removed when absent.
        /// </summary>
        private bool subscribed;
        private bool loading;
        private bool setPlayerData;

        /// <summary>
        /// The setter keeps the spinner in step with the flag, so loading state should only change
        /// through this property.
        /// </summary>
        private bool Loading
        {
            get { return loading; }
            set
            {
                loading = value;
                loadingSpinner.SetActive(value);
            }
        }

        public void Init(string statisticsName)
        {
            this.statisticName = statisticsName;
        }

        public void Start()
        {
            HidePlayerStat();
            CheckConnectionToPlayfab();
        }

        private void CheckConnectionToPlayfab()
        {
            if (!CloudSaver.Instance.IsConnectedToPlayfab)
            {
                Loading = true;
                SubscribeToConnection();
            }
            else
            {
                RequestLeaderboard();
            }
        }

        /// <summary>
        /// The events are static and outlive this object, which is why OnDestroy also unsubscribes.
        /// </summary>
        private void SubscribeToConnection()
        {
            if (!subscribed)
            {
                CloudSaver.OnConnectedToPlayFab += SuccessConnection;
                CloudSaver.OnFailedToConnectToPlayfab += FailedConnection;
                subscribed = true;
            }
        }

        /// <summary>
        /// Unsubscribing first keeps later connection events from starting another request.
        /// </summary>
        private void SuccessConnection()
        {
            UnsubscribeToConnection();
            RequestLeaderboard();
        }

        /// <summary>
        /// A failed connection ends loading with the same error dialog as a failed request.
        /// </summary>
        private void FailedConnection(PlayFabError error)
        {
            UnsubscribeToConnection();
            OnError();
            HidePlayerStat();
        }

        private void UnsubscribeToConnection()
        {
            if (subscribed)
            {
                CloudSaver.OnConnectedToPlayFab -= SuccessConnection;
                CloudSaver.OnFailedToConnectToPlayfab -= FailedConnection;
                subscribed = false;
            }
        }

        void OnDestroy()
        {
            UnsubscribeToConnection();
        }

        /// <summary>
        /// The spinner stays on until OnLoaded or OnError clears it.
        /// </summary>
        private void RequestLeaderboard()
        {
            Loading = true;
            var loadLeaderBoard = new Promise();
            GetLeaderboardRequest leaderboardRequest = new GetLeaderboardRequest
            {
                MaxResultsCount = maxPlayers,
                StatisticName = statisticName
            };
            PlayFabClientAPI.GetLeaderboard(leaderboardRequest, result =>
            {
                topLeaderboardEntries = result.Leaderboard;
                loadLeaderBoard.Resolve();
            }, error =>
            {
                System.Exception exception = new System.Exception(error.GenerateErrorReport());
                loadLeaderBoard.Reject(exception);
            });

            var loadPlayerStat = new Promise();
            GetLeaderboardAroundPlayerRequest playerRequest = new GetLeaderboardAroundPlayerRequest
            {
                MaxResultsCount = 1,
                StatisticName = statisticName
            };
            PlayFabClientAPI.GetLeaderboardAroundPlayer(playerRequest, result =>
            {
                // An empty around-player result is treated as a failure, which rejects the
                // combined promise.
                if (result.Leaderboard.Count > 0)
                {
                    playerLeaderboardEntry = result.Leaderboard[0];
                    loadPlayerStat.Resolve();
                }
                else
                {
                    System.Exception exception =
                        new System.Exception("[RatingRequest] Failed loading player statistics");
                    loadPlayerStat.Reject(exception);
                }
            }, error =>
            {
                System.Exception exception = new System.Exception(error.GenerateErrorReport());
                loadPlayerStat.Reject(exception);
            });


            // OnLoaded runs first so that AddEntry can fill the player row from the top list
            // before OnPlayerDataLoaded checks setPlayerData.
            Promise.All(loadLeaderBoard, loadPlayerStat)
                .Then(() =>
                {
                    OnLoaded();
                    OnPlayerDataLoaded();
                }, ex =>
                {
                    Debug.LogError(ex.Message);
                    OnError();
                    HidePlayerStat();
                });
        }

        private void OnPlayerDataLoaded()
        {
            // When the player was found in the top list, that entry is kept and the around-player
            // entry is ignored.
            if (setPlayerData)
                return;

            ShowPlayerStat();
            playerRatingElement.Init(playerLeaderboardEntry);
            setPlayerData = true;
        }

        private void ShowPlayerStat()
        {
            playerRatingElement.gameObject.SetActive(true);
        }

        private void HidePlayerStat()
        {
            playerRatingElement.gameObject.SetActive(false);
        }

        private void ClearLeaderBoard()
        {
            // Destroy removes the children at the end of the frame, not at once.
            foreach (Transform child in ratingItemsContainer)
            {
                Destroy(child.gameObject);
            }
        }

        private void OnLoaded()
        {
            // A null list skips the rebuild and leaves the spinner as it is.
            if (topLeaderboardEntries == null)
            {
                return;
            }

            ClearLeaderBoard();

            foreach (PlayerLeaderboardEntry entry in topLeaderboardEntries)
            {
                AddEntry(entry);
            }

            Loading = false;
        }

        /// <summary>
        /// Clears the list, hides the player row and stops the spinner before showing the internet
        /// error dialog.
        /// </summary>
        private void OnError()
        {
            ClearLeaderBoard();
            HidePlayerStat();
            Loading = false;

            MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"),
                XLocalization.Get("in-apps-internet-description-v2"));
        }

        private void AddEntry(PlayerLeaderboardEntry entry)
        {
            TournamentRatingElement element =
                Instantiate(ratingElementPrefab, ratingItemsContainer);

            element.Init(entry);

            // The row for the local player also fills the pinned player element.
            if (entry.PlayFabId != CloudSaver.PlayFabId)
                return;

            ShowPlayerStat();
            playerRatingElement.Init(entry);
            setPlayerData = true;
        }
    }
}
