/*
 * Starts the cloud saver and then keeps a clock tied to PlayFab server time. Once connected, it
 * asks for server time every 10 seconds, and ServerDateTime adds the real time passed since the
 * last reply. The first successful reply hands that clock to PlayerDataManager, starts the timer,
 * tournament and arena checks, and loads tournament rivals now and whenever player data changes.
 * Rivals come from the six leaderboard entries around the player; each other player's stored
 * account is fetched and turned into tournament progress, and the list is handed over after five
 * replies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class PlayFabLogin : MonoBehaviour
{
    public CloudSaverInitializer CurrentCloudSaverInitializer;

    public Text LogText;

    private const string TournamentDataKey = "accountModel";

    /// <summary>
    /// Server time at the last reply, read together with lastSavedTime by ServerDateTime.
    /// </summary>
    private static DateTime lastServerDateTime;

    /// <summary>
    /// Added to every server time, moving the clock by whole days.
    /// </summary>
    [SerializeField] private int daysOffset;

    private static float lastSavedTime;

    public static DateTime ServerDateTime
    {
        get
        {
            // If the server said 12:00:00 at a realtime of 100 s, a read at 130 s gives 12:00:30.
            // Before the first reply both fields hold their defaults, so it counts from
            // DateTime.MinValue.
            return lastServerDateTime.AddSeconds(Time.realtimeSinceStartup - lastSavedTime);
        }
    }

    public static PlayFabLogin instance;

    public void Start()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            // IsAuthenticated returns false in every case, so the first instance always goes
            // through AuthPlayer.
            if (!IsAuthenticated())
                AuthPlayer();
            else
            {
                if (CurrentCloudSaverInitializer)
                    CurrentCloudSaverInitializer.StartSaverInitializer(CloudSaveType.DontCloudSave);
                else
                    Debug.Log("!!! Not found CurrentCloudSaverInitializer");
            }

            // Both handlers go on a static event. GetTime then runs at once and every 10 seconds,
            // and each further connect event adds another repeat.
            CloudSaver.OnConnectedToPlayFab +=()=> { InvokeRepeating("GetTime", 0, 10f);  };
            CloudSaver.OnConnectedToPlayFab += CheckCountry;
        }
        else
        {
            // A duplicate still starts its own initializer before it is destroyed.
            CurrentCloudSaverInitializer.StartSaverInitializer(CloudSaveType.DontCloudSave);
            Destroy(gameObject);
        }
    }

    public void AuthPlayer()
    {
        CurrentCloudSaverInitializer.StartSaverInitializer(CloudSaveType.AndroidDeviceId);
    }

    public bool IsGameCenterAvailable()
    {
        return false;
    }

    public bool IsAuthenticated()
    {
        return false;
    }

    void AuthenticationFinished(string log)
    {
        AddLog("Auth Success");
        AddLog(log);
        // A log of exactly "{}" picks the AppleGameCenter save type; any other text picks
        // DontCloudSave.
        if (log.Equals("{}"))
        {
            if (CurrentCloudSaverInitializer)
                CurrentCloudSaverInitializer.StartSaverInitializer(CloudSaveType.AppleGameCenter);
        }
        else
        {
            if (CurrentCloudSaverInitializer)
                CurrentCloudSaverInitializer.StartSaverInitializer(CloudSaveType.DontCloudSave);
        }
    }

    void GetCatalogHandler(GetCatalogItemsResult result)
    {
        foreach (var VARIABLE in result.Catalog)
        {
            AddLog(VARIABLE.DisplayName + " : " + VARIABLE.Description);
        }
    }


    void AddLog(string Text)
    {
        if (LogText)
        {
            LogText.text = LogText.text + "\n" + Text;
        }

        Debug.Log(Text);
    }

    public void GetTime()
    {
        // Time is asked for only while the cloud saver reports a PlayFab connection; otherwise
        // that tick does nothing.
        if (CloudSaver.Instance != null && CloudSaver.Instance.IsConnectedToPlayfab)
        {
            PlayFabClientAPI.GetTime(new GetTimeRequest(), OnGetTimeSuccess, OnGetTimeFailed);
        }
    }


    public void CheckTimers()
    {
        // Runs once a second once the first server time has come in.
        PlayerDataManager.CheckTimers();
        PlayerDataManagerExtended.CheckRewardTournament();
        PlayerDataManagerExtended.CheckRewardArenas();
    }

    public void CheckActualTournament()
    {
        if (PlayerDataManager.IsNeedLoadActualTournament())
        {
            CloudSaver.LoadAppData(() => { });
        }
    }


    public void CheckActualArena()
    {
        if (PlayerDataManager.IsNeedLoadActualArena())
        {
            CloudSaver.LoadAppData(() => { });
        }
    }

    void OnGetTimeSuccess(GetTimeResult result)
    {
        // The offset goes in here, so ServerDateTime and everything that reads it see the shifted
        // date.
        lastServerDateTime = result.Time + TimeSpan.FromDays(daysOffset);
        lastSavedTime = Time.realtimeSinceStartup;
        // Only the first success sets things up; later replies just refresh the two fields the
        // clock reads.
        if (PlayerDataManager.GetServerTime == null)
        {
            PlayerDataManager.GetServerTime = () => ServerDateTime;
            InvokeRepeating("CheckTimers", 1f, 1f);
            InvokeRepeating("CheckActualTournament", 10f, 10f);
            InvokeRepeating("CheckActualArena", 10f, 10f);
            // Called once at once, then again on each data change, so rivals match the current
            // tournament's leaderboard.
            PlayerDataManagerOnOnChangeData();
            PlayerDataManager.OnChangeData += PlayerDataManagerOnOnChangeData;
            PlayerDataManager.IsDataLoaded = true;
            if (CloudSaver.Instance.IsConnectedToPlayfab)
            {
                PlayerDataManager.IsNeedLoadActualTournament();
                PlayerDataManager.IsNeedLoadActualArena();
            }
        }
    }

    void CheckCountry()
    {
        // This checks the language code of the current culture, not a country, and marks the user
        // as banned when it is "zh".
        if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh")
        {
            BannedUserManager.IsBannedUser = true;
        }
    }

    void PlayerDataManagerOnOnChangeData()
    {
        // Six results are the player plus five rivals around them.
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest
        {
            MaxResultsCount = 6,
            StatisticName = PlayerDataManager.GetProfileTournament().TournamentSettingsModel.LeaderBoardName
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
            (GetLeaderboardAroundPlayerResult result) =>
            {
                // Smaller pages load no rivals at all.
                if (result.Leaderboard.Count == 6)
                {
                    // Each request fills a list of its own, so the replies of an earlier request
                    // never mix into it.
                    List<TournamentProgress> listEnemy = new List<TournamentProgress>();
                    int replies = 0;
                    foreach (var variableStat in result.Leaderboard)
                    {
                        // Skipping the player's own entry leaves five requests when the player is
                        // among the six, which matches the count checked below.
                        if (!variableStat.PlayFabId.Equals(CloudSaver.PlayFabId))
                        {
                            GetUserDataRequest requestUserData = new GetUserDataRequest
                            {
                                Keys = new List<string>
                                {
                                    TournamentDataKey
                                },
                                PlayFabId = variableStat.PlayFabId
                            };
                            // The reply callback reads the display name from this entry.
                            PlayerLeaderboardEntry leaderboardEntry = variableStat;
                            PlayFabClientAPI.GetUserData(requestUserData,
                                (GetUserDataResult resultEntry) =>
                                {
                                    // Counted before the checks, so rivals that are skipped still
                                    // count toward the five.
                                    replies++;
                                    // Rivals with no saved data, or data that decompresses to
                                    // empty, are skipped; GetCurrentTournamentEnemy makes the
                                    // list up to five.
                                    if (resultEntry.Data.ContainsKey(TournamentDataKey))
                                    {
                                        string decryptString =
                                            PlayerDataManager.DecompressString(resultEntry.Data[TournamentDataKey].Value);
                                        if (!string.IsNullOrEmpty(decryptString))
                                        {
                                            AccountModel loadedAccountModel =
                                                JsonUtility.FromJson<AccountModel>(decryptString);
                                            TournamentProgress progress =
                                                PlayerDataManager.GetProgressInCurrentTournament(loadedAccountModel);
                                            if (progress == null)
                                            {
                                                // A rival with no progress in the current tournament
                                                // is given the tournament's default character.
                                                progress = new TournamentProgress
                                                {
                                                    CharacterProfile = PlayerDataManager.GetProfileTournament()
                                                        .TournamentSettingsModel
                                                        .DefaultTournamentCharacterProfile
                                                };
                                            }

                                            if (!string.IsNullOrEmpty(leaderboardEntry.DisplayName))
                                            {
                                                progress.DisplayName = leaderboardEntry.DisplayName;
                                            }
                                            else
                                            {
                                                // With no display name, a random number from 0 to
                                                // 99999 makes one up.
                                                progress.DisplayName = "Gladiator#" + UnityEngine.Random.Range(0, 100000).ToString();
                                            }

                                            listEnemy.Add(progress);
                                        }
                                    }
                                    // Replies come in any order, and the list is handed over
                                    // once all five have answered.
                                    if (replies == 5)
                                    {
                                        // Replies that end in the error callback are not counted,
                                        // so the list is handed over only once five succeed.
                                        PlayerDataManager.SetEnemyTournamentUser(listEnemy);
                                    }
                                },
                                error => Debug.LogError(string.Format("[PlayFabLogin] Taking a rival's data failed with error {0}", error.ErrorMessage)));
                        }
                    }
                }
            },
            error => Debug.LogError(string.Format("[PlayFabLogin] Taking the rivals' leaderboard failed with error {0}", error.ErrorMessage)));
    }

    void OnGetTimeFailed(PlayFabError error)
    {
        // Only a log; the 10-second repeat in GetTime asks again.
        Debug.LogError(string.Format("[PlayFabLogin] Taking server time failed with error {0}", error.ErrorMessage));
    }
}
