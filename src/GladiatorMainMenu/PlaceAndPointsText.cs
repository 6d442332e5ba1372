/*
 * Shows the player's tournament place and points in a Text, using a localized template. Start
 * hides the text by setting its alpha to zero. It then requests two things from PlayFab in
 * parallel: the top leaderboard page and the player's own entry. The template is filled and the
 * text made visible only when both requests succeed. If either fails, the error is logged and the
 * text stays invisible.
 */
using Game.Framework.Systems;
using PlayFab;
using PlayFab.ClientModels;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    [RequireComponent(typeof(Text))]
    public class PlaceAndPointsText : MonoBehaviour
    {
        private Text text;

        [SerializeField]
        private string locKey;

        /// <summary>
        /// Page size of the top-list request.
        /// </summary>
        private int maxPlayers = 100;
        private string statisticName;

        private PlayerLeaderboardEntry playerLeaderboardEntry;

        private List<PlayerLeaderboardEntry> topLeaderboardEntries;

        void Start()
        {
            text = GetComponent<Text>();
            statisticName = PlayerDataManager.GetProfileTournament().TournamentSettingsModel.LeaderBoardName;
            RequestLeaderboard();
        }

        private void RequestLeaderboard()
        {
            HidePlayerStat();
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
                Exception exception = new Exception(error.GenerateErrorReport());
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
                    Exception exception = new Exception("[RatingRequest] Failed loading player statistics");
                    loadPlayerStat.Reject(exception);
                }
            }, error =>
            {
                Exception exception = new Exception(error.GenerateErrorReport());
                loadPlayerStat.Reject(exception);
            });


            // Promise.All resolves only when both promises resolve. Either rejection goes to the
            // error handler, which only logs.
            Promise.All(loadLeaderBoard, loadPlayerStat)
               .Then(() => { OnPlayerDataLoaded(); },
                    ex => { Debug.LogError(ex.Message); });
        }

        private void OnPlayerDataLoaded()
        {
            // The player's entry from the top list is preferred when present; otherwise the
            // around-player entry is used. Positions are zero-based, so Position 0 shows as place
            // 1.
            foreach (var entry in topLeaderboardEntries)
            {
                if (entry.PlayFabId == CloudSaver.PlayFabId)
                {
                    ShowPlaceAndPointsText(entry.Position + 1, entry.StatValue);
                    return;
                }
            }

            ShowPlaceAndPointsText(
                playerLeaderboardEntry.Position + 1,
                playerLeaderboardEntry.StatValue);
        }

        private void HidePlayerStat()
        {
            // Only alpha changes, so the color set in the editor is kept.
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        }

        private void ShowPlayerStat()
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        }
        
        private void ShowPlaceAndPointsText(int place, int points)
        {
            // The localized template must contain the "{[place]}" and "{[points]}" markers. Any
            // marker that is missing is simply not filled.
            text.text = XLocalization.Get(locKey).Replace("{[place]}", place.ToString()).Replace("{[points]}", points.ToString());
            ShowPlayerStat();
        }
    }
}
