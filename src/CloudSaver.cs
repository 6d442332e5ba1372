/*
 * Keeps a game's player data in sync with PlayFab through one shared instance: it logs in, loads
 * user data, title data and statistics into an adapter, and pushes changed fields back. Login runs
 * through a small state machine (disconnected, connecting, connected) and races against a timeout
 * on a PromiseTimer, which only advances when Update is called each frame. Initiallize must run
 * before ConnectToPlayfab, as InitializeAndConnect does, so the adapter and timer exist. Saves are
 * throttled and filtered by MD5 hashes kept in PlayerPrefs, so only fields whose value differs
 * from the last confirmed save are sent. Reading IsConnectedToPlayfab can itself start a
 * rate-limited reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using PlayFab;
using PlayFab.ClientModels;
using RSG;
using Game.Framework.Systems;

public class CloudSaver
{
    /// <summary>
    /// Single shared instance; the static entry points below forward to it, so all state lives in
    /// its fields.
    /// </summary>
    public static readonly CloudSaver Instance = new CloudSaver();
    /// <summary>
    /// Minimum gap in unscaled seconds between two saves; a save requested inside the gap is
    /// dropped, not queued.
    /// </summary>
    public static float SaveTimeout { get; set; } = 0.5f;
    public static event Action OnConnectedToPlayFab;
    public static event Action<PlayFabError> OnFailedToConnectToPlayfab;

    /// <summary>
    /// PlayerPrefs key holding the data version from the last load or save; loads send it back so
    /// the server can skip data that has not changed.
    /// </summary>
    private const string _prefsDataVersionKey = "PlayFabDataVersion";
    /// <summary>
    /// Only Login and its success and failure callbacks change this state.
    /// </summary>
    private ConnectingState connectionState = ConnectingState.disconnected;
    
    private ICloudSaverAdapter _adapter = null;
    /// <summary>
    /// Starts at negative infinity so the very first save always passes the SaveTimeout check.
    /// </summary>
    private float _lastSavedTime = float.NegativeInfinity;
    /// <summary>
    /// Minimum unscaled seconds between two reconnect attempts started by TryToConnectAgain.
    /// </summary>
    private float connectionTimeOut = 1f;
    private float nextConnectionTime = 0f;

    /// <summary>
    /// Seconds of Update-driven time the login race waits before the timeout promise rejects.
    /// </summary>
    private float loginTimeOut = 10f;
    /// <summary>
    /// Recorded on the first ConnectToPlayfab call and never overwritten, so later reconnects reuse
    /// it.
    /// </summary>
    private CloudSaveType? firstConnectType;

    private string displayName = string.Empty;

    /// <summary>
    /// Set only after the login race resolves; it becomes null when the result is null.
    /// </summary>
    public static string PlayFabId { get; private set; }
    /// <summary>
    /// Returned again when Login is called while already connected.
    /// </summary>
    private PlayFab.ClientModels.LoginResult lastLoginResult;

    /// <summary>
    /// Created once in Initiallize and reused; it only advances through Update.
    /// </summary>
    RSG.PromiseTimer promiseTimer;


    /// <summary>
    /// Initiallize runs first because ConnectToPlayfab needs the timer and later loads and saves
    /// need the adapter; onSuccess and onFail fire from the race inside ConnectToPlayfab.
    /// </summary>
    public static void InitializeAndConnect(ICloudSaverAdapter adapter, CloudSaveType cloudSaveType, System.Action onSuccess, System.Action<System.Exception> onFail = null)
    {
        Instance.Initiallize(adapter);
        Instance.ConnectToPlayfab(cloudSaveType, onSuccess, onFail);
    }


    public static void LoadData(Action onFinished)
    {
        Instance.LoadDataPrivate(onFinished);
    }

    public static void LoadAppData(Action onFinished)
    {
        Instance.LoadAppDataPrivate(onFinished);
    }

    public static void SaveData()
    {
        Instance.SaveDataPrivate();
    }

    /// <summary>
    /// The getter has a side effect: when disconnected it asks TryToConnectAgain to start a login.
    /// It returns true in that same call only if the login finishes synchronously, as the
    /// DontCloudSave branch does; otherwise the result arrives later and this call returns false.
    /// </summary>
    public bool IsConnectedToPlayfab
    {
        get
        {
            if(connectionState == ConnectingState.disconnected)
            {
                TryToConnectAgain();
            }

            return connectionState == ConnectingState.connected;
        }
    }

    /// <summary>
    /// A null adapter falls back to GameDataCloudSaverAdapter; calling this again replaces the
    /// adapter but keeps the existing timer.
    /// </summary>
    public void Initiallize(ICloudSaverAdapter adapter)
    {
        if(adapter != null)
        {
            this._adapter = adapter;
        }
        else
        {
            UnityEngine.Debug.Log("[CloudSaver] No external adapter was found, using default.");
            this._adapter = new GameDataCloudSaverAdapter();
        }

        if(promiseTimer == null)
        {
            promiseTimer = new RSG.PromiseTimer();
        }
    }

    /// <summary>
    /// Sets PlayFabId from the winning login result and then calls onSuccess; any rejection is
    /// logged and passed to onFail.
    /// </summary>
    public void ConnectToPlayfab(CloudSaveType cloudSaveType, Action onSuccess, Action<System.Exception> onFail)
    {
        if (firstConnectType == null)
            firstConnectType = cloudSaveType;
        Action<PlayFab.ClientModels.LoginResult> OnSuccess = (PlayFab.ClientModels.LoginResult loginResult) =>
        {
            PlayFabId = loginResult?.PlayFabId;

            onSuccess?.Invoke();
        };

        IPromise<PlayFab.ClientModels.LoginResult> loginPromise = Login(cloudSaveType);
        Promise< PlayFab.ClientModels.LoginResult> timeout = new Promise<LoginResult>();
        // The countdown rejects the timeout promise after loginTimeOut seconds; with the 10-second
        // limit and Update passed 0.016 each frame, that is about 625 frames.
        IPromise timeoutCountdown = promiseTimer.WaitFor(loginTimeOut).Then(() =>
        {
            var exception = new System.Exception("[CloudSaver] Got timed out while connecting to PlayFab");

            timeout.Reject(exception);
        });

        // Race settles on whichever promise settles first: a login result, a login rejection
        // (including the one for a request made while connecting), or the timeout.
        Promise<PlayFab.ClientModels.LoginResult>.Race(new IPromise<LoginResult>[] { loginPromise, timeout }).Then((PlayFab.ClientModels.LoginResult loginResult) =>
        {
            OnSuccess?.Invoke(loginResult);
        }, (System.Exception exception) =>
        {
            Debug.LogError(exception.Message);
            onFail?.Invoke(exception);
        });
    }

    /// <summary>
    /// Must be called regularly, or the login timeout never fires.
    /// </summary>
    public void Update(float deltaTime)
    {
        if(promiseTimer != null)
        {
            promiseTimer.Update(deltaTime);
        }
    }

    void TryToConnectAgain()
    {
        if (connectionState == ConnectingState.disconnected)
        {
            // Example: with nextConnectionTime at 6.0 and unscaledTime at 5.2, the attempt is
            // skipped and the log reports 0.8 seconds left.
            if (Time.unscaledTime < nextConnectionTime)
            {
                Debug.Log("[CloudSaver] Sorry, cant connect so frequently. Next connection try is allowed in " + (nextConnectionTime - Time.unscaledTime));
                return;
            }

            nextConnectionTime = Time.unscaledTime + connectionTimeOut;
            // Reconnects use the type of the first connect, so they sign in to the same account.
            ConnectToPlayfab(firstConnectType ?? CloudSaveType.AndroidDeviceId, null, null);
        }
    }

    /// <summary>
    /// Moves the state from disconnected to connecting before calling any backend, so overlapping
    /// calls see connecting and are refused.
    /// </summary>
    IPromise<PlayFab.ClientModels.LoginResult> Login(CloudSaveType loginType)
    { 
        Debug.Log("[CloudSaver] Connecting to PlayFab...");

        switch (connectionState)
        {
            case ConnectingState.disconnected:
                connectionState = ConnectingState.connecting;
                break;
            // Only the second request is rejected; the first login keeps running and still settles
            // on its own.
            case ConnectingState.connecting:
                {
                    var exception = new InvalidOperationException("[CloudSaver] Trying to connect while connecting. Aborting second connection request.");

                    return Promise<PlayFab.ClientModels.LoginResult>.Rejected(exception);
                }
            case ConnectingState.connected:
                Debug.LogWarning("[CloudSaver] Trying to login when already logged in. Launch success with last login result.");
                return Promise<PlayFab.ClientModels.LoginResult>.Resolved(lastLoginResult);
            default:
                break;
        }

        var promise = new Promise<PlayFab.ClientModels.LoginResult>();

        Action<PlayFab.ClientModels.LoginResult> OnSuccess = (PlayFab.ClientModels.LoginResult loginResult) =>
        {
            // State and cached result are set before listeners and the promise are notified, so
            // handlers already see a connected saver.
            connectionState = ConnectingState.connected;
            lastLoginResult = loginResult;

            // From here on every GameData save and every PlayerDataManager data change triggers
            // SaveData, which is then throttled by SaveTimeout.
            GameData.OnSaved += SaveData;
            PlayerDataManager.OnChangeData += SaveData;

            OnConnectedToPlayFab?.Invoke();
            promise.Resolve(loginResult);
        };

        Action<PlayFabError> OnFail = (PlayFabError error) =>
        {
            // Returning to disconnected lets IsConnectedToPlayfab start another attempt after
            // connectionTimeOut.
            connectionState = ConnectingState.disconnected;

            // A banned account sets the global ban flag before failure listeners run.
            if (error.Error == PlayFabErrorCode.AccountBanned)
            {
                 BannedUserManager.IsBannedUser = true;
            }

            OnFailedToConnectToPlayfab?.Invoke(error);

            var exception = new System.Exception(error.GenerateErrorReport());
            promise.Reject(exception);
        };

        switch (loginType)
        {
            // Never calls the backend: it resolves with the previous result and sets state to
            // connected. On the first call that result is null, so ConnectToPlayfab sets PlayFabId
            // to null.
            case CloudSaveType.DontCloudSave:
                {
                    OnSuccess(lastLoginResult);
                    return Promise<PlayFab.ClientModels.LoginResult>.Resolved(lastLoginResult);
                }
            case CloudSaveType.AppleGameCenter:
                {
                    LoginWithGameCenter(OnSuccess, OnFail);
                    break;
                }
            case CloudSaveType.AndroidDeviceId:
                {
                    LoginWithAndroidDeviceID(OnSuccess, OnFail);
                    break;
                }
            case CloudSaveType.GooglePlayGames:
                {
                    LoginWithGoogleAccount(OnSuccess, OnFail);
                    break;
                }
            case CloudSaveType.TestEditorId:
                {
                    LoginWithDummyAccount(OnSuccess, OnFail);
                    break;
                }
            default:
                break;
        }

        return promise;
    }


    /// <summary>
    /// CreateAccount lets the first login for this Game Center player create the PlayFab account;
    /// the player's social user name becomes the title display name only if none is set yet.
    /// </summary>
    void LoginWithGameCenter(Action<LoginResult> onSuccess, Action<PlayFabError> onFail)
    {
        var request = new LoginWithGameCenterRequest { PlayerId = Social.localUser.id, CreateAccount = true };

        PlayFabClientAPI.LoginWithGameCenter(request, (result) => {

            Debug.Log("[CloudSaver] Connected to PlayFab by GameCenter");

            SetTitleDisplayNameIfEmpty(PlayFabId, Social.localUser.userName);

            onSuccess?.Invoke(result);
        },
        (error) => {
            Debug.Log("[CloudSaver] Got error connecting to PlayFab:");
            Debug.Log(error.GenerateErrorReport());

            onFail?.Invoke(error);
        });
    }

    void LoginWithAndroidDeviceID(Action<LoginResult> onSuccess, Action<PlayFabError> onFail)
    {
        // The device's unique identifier is the login key, so the same device reaches the same
        // account, which CreateAccount creates on first use.
        var request = new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true };

        PlayFabClientAPI.LoginWithAndroidDeviceID(request, (result) =>
        {

            Debug.Log("[CloudSaver] Connected to PlayFab by device ID");


            onSuccess?.Invoke(result);

            // Runs after login has been reported; Random.Range with int bounds excludes the upper
            // bound, so the suffix is 0 to 99999, e.g. "Gladiator#4217", and it is applied only
            // when the account has no display name.
            SetTitleDisplayNameIfEmpty(result.PlayFabId, "Gladiator#" + UnityEngine.Random.Range(0, 100000));
        },
        (error) => {
            Debug.Log("[CloudSaver] Got error connecting to PlayFab:");
            Debug.Log(error.GenerateErrorReport());

            onFail?.Invoke(error);
        });
    }

    void LoginWithGoogleAccount(Action<LoginResult> onSuccess, Action<PlayFabError> onFail)
    {
    }

    void LoginWithDummyAccount(Action<LoginResult> onSuccess, Action<PlayFabError> onFail)
    {
        // Logs in by the device identifier as a custom ID and asks for the profile with locations
        // in the same call, so no extra request is needed for the check below.
        var request = new LoginWithCustomIDRequest
        {
            CustomId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetPlayerProfile = true,
                GetTitleData = true,
                GetUserAccountInfo = true,
                ProfileConstraints = new PlayerProfileViewConstraints()
                {
                    ShowLocations = true
                }
            }
        };

        PlayFabClientAPI.LoginWithCustomID(request, (result) =>
        {
            Debug.Log("[CloudSaver] Connected to PlayFab by test account");

            GetTitleDisplayName(result.PlayFabId);
            onSuccess?.Invoke(result);

            // A profile location with country code CN sets the ban flag; this check runs after
            // login success has already been reported.
            if (result.InfoResultPayload.PlayerProfile.Locations != null)
            {
                if (result.InfoResultPayload.PlayerProfile.Locations.Exists((location) => location.CountryCode == PlayFab.ClientModels.CountryCode.CN))
                {
                    BannedUserManager.IsBannedUser = true;
                }
            }
        },
        (error) => {
            Debug.Log("[CloudSaver] Got error connecting to PlayFab:");
            Debug.Log(error.GenerateErrorReport());

            onFail?.Invoke(error);
        });
    }


    public static string DisplayName => Instance.displayName;
    /// <summary>
    /// Caches the account's title display name in displayName, then forwards the result or error to
    /// the optional callbacks.
    /// </summary>
    void GetTitleDisplayName(string playFabId, System.Action<GetAccountInfoResult> OnSuccess = null, System.Action<PlayFabError> OnFail = null)
    {
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest() { PlayFabId = playFabId }, res =>
        {
            displayName = res.AccountInfo.TitleInfo.DisplayName;
            Debug.Log("[CloudSaver] Successfully got user display name: " + DisplayName);

            OnSuccess?.Invoke(res);
        }, error =>
        {
            Debug.Log("[CloudSaver] Got error acessing user name");
            Debug.Log(error.GenerateErrorReport());

            OnFail?.Invoke(error);
        });
    }

    /// <summary>
    /// Does nothing and calls neither callback when the client is not logged in; the cached name
    /// changes only after the server accepts the new one.
    /// </summary>
    public static void SetDisplayName(string newName, System.Action<UpdateUserTitleDisplayNameResult> OnSuccess = null, System.Action<PlayFabError> OnFail = null)
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.UpdateUserTitleDisplayName(new PlayFab.ClientModels.UpdateUserTitleDisplayNameRequest() { DisplayName = newName }, request =>
            {
                Instance.displayName = newName;

                MediatorUnityAnalytics.SendEvent("leaderboard_change_name", new Dictionary<string, object>());

                OnSuccess?.Invoke(request);
            }, error =>
            {
                Debug.Log("[CloudSaver] Got error connecting to PlayFab:");
                Debug.Log(error.GenerateErrorReport());

                OnFail?.Invoke(error);
            });
        }
    }

    /// <summary>
    /// Reads account info first; only an empty or missing display name leads to an update call,
    /// otherwise the existing name is cached. OnSuccess therefore runs only when a rename happens,
    /// while OnFail can come from either request.
    /// </summary>
    void SetTitleDisplayNameIfEmpty(string playFabId, string newName, System.Action<UpdateUserTitleDisplayNameResult> OnSuccess = null, System.Action<PlayFabError> OnFail = null)
    {
        var onGotAccountInfo = new System.Action<PlayFab.ClientModels.GetAccountInfoResult>(res =>
        {
            if (string.IsNullOrEmpty(res.AccountInfo.TitleInfo.DisplayName))
            {
                PlayFabClientAPI.UpdateUserTitleDisplayName(new PlayFab.ClientModels.UpdateUserTitleDisplayNameRequest() { DisplayName = newName }, nameResult =>
                {
                    displayName = nameResult.DisplayName;
                    Debug.Log("[CloudSaver] Successfully set user display name: " + DisplayName);

                    OnSuccess?.Invoke(nameResult);
                }, error =>
                {
                    Debug.Log("[CloudSaver] Got error renaming user");
                    Debug.Log(error.GenerateErrorReport());

                    OnFail?.Invoke(error);
                });
            }
            else
                displayName = res.AccountInfo.TitleInfo.DisplayName;
        });

        GetTitleDisplayName(playFabId, onGotAccountInfo, OnFail);
    }

    /// <summary>
    /// onFinished runs in each shown path: not connected, load success and load error. Statistics
    /// load only after a successful data load.
    /// </summary>
    void LoadDataPrivate(Action onFinished)
    {
        if(!IsConnectedToPlayfab)
        {
            onFinished?.Invoke();
            Debug.Log("[CloudSaver] Cant load data couse not connected to playFab");
            return;
        }

        // No key filter is given, and PlayerPrefs.GetInt returns 0 when the version key was never
        // stored.
        var request = new GetUserDataRequest() { Keys = null, IfChangedFromDataVersion = (uint)PlayerPrefs.GetInt(_prefsDataVersionKey) };
        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            // The version is stored before the adapter runs, so it is kept even if the adapter
            // throws.
            PlayerPrefs.SetInt(_prefsDataVersionKey, (int)result.DataVersion);
            Debug.Log("[CloudSaver] Loaded user data version " + result.DataVersion);

            _adapter.OnDataLoaded(result.Data);
            onFinished?.Invoke();

            GetAllStatistics();
        },
        (error) => {
            Debug.Log("[CloudSaver] Got error retrieving user data:");
            Debug.Log(error.GenerateErrorReport());

            onFinished?.Invoke();
        },
        null, null);
    }

    /// <summary>
    /// Asks for the statistic names the adapter lists and hands the adapter a name-to-value map.
    /// </summary>
    void GetAllStatistics()
    {
        List<string> listStatistics = _adapter.GetListStatistics();
        PlayFab.ClientModels.GetPlayerStatisticsRequest request = new PlayFab.ClientModels.GetPlayerStatisticsRequest();

        request.StatisticNames = listStatistics;

        PlayFabClientAPI.GetPlayerStatistics(request, (result) =>
        {
            try
            {
                // ToDictionary throws on a repeated statistic name; that, or an adapter failure,
                // is caught and only logged.
                _adapter.OnStatisticsLoaded(result.Statistics.ToDictionary(x => x.StatisticName, x => x.Value));
            }
            catch (System.Exception)
            {
                Debug.LogWarning("Can't deserialize data from PlayFab");
            }
        }, (error) => {
            Debug.Log("[CloudSaver] Got error retrieving user statistic:");
            Debug.Log(error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Same connection guard as LoadDataPrivate; title data goes to OnAppDataLoaded instead of
    /// OnDataLoaded.
    /// </summary>
    void LoadAppDataPrivate(Action onFinished)
    {
        if (!IsConnectedToPlayfab)
        {
            onFinished?.Invoke();
            Debug.Log("[CloudSaver] Cant load data couse not connected to playFab");
            return;
        }

        var request = new GetTitleDataRequest();
        PlayFabClientAPI.GetTitleData(request, (result) =>
        {
            // With null data the adapter is skipped, and onFinished runs either way.
            if (result.Data != null)
            {
                _adapter.OnAppDataLoaded(result.Data);
            }
            else Debug.Log("Title data is null.");
            onFinished?.Invoke();
        },
        (error) => {
            onFinished?.Invoke();
            Debug.Log("Got error getting titleData:");
            Debug.Log(error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Silently returns when not connected (which may start a reconnect) or inside the SaveTimeout
    /// gap; otherwise sends changed private fields, public data, statistics and reward data as
    /// separate requests.
    /// </summary>
    void SaveDataPrivate()
    {
        if(!IsConnectedToPlayfab){
            return;
        }
        
        // Example: last save at 10.0 and a call at 10.3 gives 0.3, below the 0.5 default, so
        // nothing is sent.
        if(Time.unscaledTime - _lastSavedTime < SaveTimeout){
            return;                        
        }

        _lastSavedTime = Time.unscaledTime;

        // Only fields whose value hash differs from the stored one are kept, so unchanged fields
        // produce no request.
        Dictionary<string, string> data = _adapter.GetDataToSave().Where((f) => IsFieldChanged(f.Key, f.Value)).ToDictionary((p) => p.Key, (p) => p.Value);

        // Sends the changed fields in chunks of up to 8 keys, e.g. 19 fields become requests of 8,
        // 8 and 3, all issued without waiting for each other.
        while (data.Any())
        {
            // A new dictionary each pass lets each callback see only its own chunk.
            var dataPart = new Dictionary<string, string>();

            foreach (var d in data.Take(8))
            {
                dataPart.Add(d.Key, d.Value);
            }
            
            foreach (var d in dataPart.Keys)
            {
                data.Remove(d);
            }

            var request = new UpdateUserDataRequest() { Permission = UserDataPermission.Private, Data = dataPart };
            PlayFabClientAPI.UpdateUserData(request, (result) =>
            {
                PlayerPrefs.SetInt(_prefsDataVersionKey, (int)result.DataVersion);
                Debug.LogFormat("[CloudSaver] Saved {0} fields of user data version {1}", dataPart.Count, result.DataVersion);

                // Hashes are stored only after the server accepts the chunk, so a failed chunk
                // still counts as changed and is sent again on a later save.
                foreach (var datum in dataPart)
                {
                    SetFieldSavedValue(datum.Key, datum.Value);
                }

            },
            (error) => {
                Debug.Log("[CloudSaver] Got error saving user data:");
                Debug.Log(error.GenerateErrorReport());
            },
            null, null);
        }

        // Public data skips the hash filter and is sent on every save that passes the checks, when
        // it is non-empty.
        Dictionary<string, string> publicData = _adapter.GetPublicDataToSave();

        if (publicData.Count > 0)
        {
            var requestPublicData = new UpdateUserDataRequest() { Permission = UserDataPermission.Public, Data = publicData };
            PlayFabClientAPI.UpdateUserData(requestPublicData, (result) =>
            {
                PlayerPrefs.SetInt(_prefsDataVersionKey, (int)result.DataVersion);
                Debug.Log("[CloudSaver] Success update public data");
            },
            (error) => {
                Debug.Log("[CloudSaver] Got error saving user data:");
                Debug.Log(error.GenerateErrorReport());
            },
            null, null);
        }

        SaveUserStatistics();

		// Reward data is written as public user data whenever the adapter asks for it, again
		// without hash filtering.
		if (_adapter.IsNeedCleanPlayerReward())
		{
			Dictionary<string, string> rewardData = _adapter.GetPlayerRewardToSave();
			var request1 = new UpdateUserDataRequest() { Permission = UserDataPermission.Public, Data = rewardData };
			PlayFabClientAPI.UpdateUserData(request1, (result) =>
			{
				PlayerPrefs.SetInt(_prefsDataVersionKey, (int)result.DataVersion);
				Debug.Log("[CloudSaver] Success update public data");
			},
			(error) => {
				Debug.Log("[CloudSaver] Got error saving user data:");
				Debug.Log(error.GenerateErrorReport());
			},
			null, null);
		}
	}

	private const string KeyRewardVideoLeaderBoard = "CountRewardVideo";
	/// <summary>
	/// Sends a value of 1 for this statistic with no result or error callbacks.
	/// </summary>
	public static void AddShownRewardVideo()
	{
		PlayFabClientAPI.UpdatePlayerStatistics(new PlayFab.ClientModels.UpdatePlayerStatisticsRequest()
		{
			Statistics = new List<StatisticUpdate>
			{
				new StatisticUpdate()
				{
					StatisticName = KeyRewardVideoLeaderBoard,
					Value = 1
				}
			}
		}, null, null);
	}
	   

	
	/// <summary>
	/// Writes a named player event with the given body; callbacks are empty and any exception
	/// thrown while building or sending the request is swallowed.
	/// </summary>
	public static void SendCustomEventHistory(string eventName, Dictionary<string, object> body)
	{
		try
		{
			WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest()
			{
				EventName = eventName,
				Body = body,
			};

			PlayFabClientAPI.WritePlayerEvent(request,
			(response) =>
			{
			}, (error) =>
			{
			});
		}
		catch
		{
			
		}
	}
	

    /// <summary>
    /// Statistics share the hash check with user data, comparing the string form of each value,
    /// e.g. 42 is hashed as "42"; nothing is sent when none changed.
    /// </summary>
    void SaveUserStatistics()
    {
        Dictionary<string, int> allStatistics = _adapter.GetStatisticsToSave().Where((f) => IsFieldChanged(f.Key, f.Value.ToString())).ToDictionary(p => p.Key, p => p.Value);

        if (allStatistics.Any() == false)
            return;

        IEnumerable<PlayFab.ClientModels.StatisticUpdate> fieldToUpdate = allStatistics.Select(s => new PlayFab.ClientModels.StatisticUpdate() { StatisticName = s.Key, Value = s.Value });
        List<PlayFab.ClientModels.StatisticUpdate> fieldToUpdateList = fieldToUpdate.ToList<PlayFab.ClientModels.StatisticUpdate>();
        var request = new UpdatePlayerStatisticsRequest() { Statistics = fieldToUpdateList };

        PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
        {
            // Stored hashes are updated only on success, so failed statistics are retried on a
            // later save.
            foreach (KeyValuePair<string, int> datum in allStatistics)
            {
                SetFieldSavedValue(datum.Key, datum.Value.ToString());
            }

        }, delegate (PlayFabError error)
        {
            Debug.Log(error.ErrorMessage);
        });
    }


    /// <summary>
    /// Returns true when the Base64 MD5 of the UTF-8 value differs from the hash stored under
    /// "PfHash" plus the field name; a field with no stored hash counts as changed.
    /// </summary>
    static bool IsFieldChanged(string field, string value)
    {
        using (MD5 md5 = MD5.Create())
        {
            md5.Initialize();
            md5.ComputeHash(Encoding.UTF8.GetBytes(value));
            string loadHash = Convert.ToBase64String(md5.Hash);
            string saveHash = PlayerPrefs.GetString("PfHash" + field, string.Empty);

            return loadHash != saveHash;
        }
    }

    /// <summary>
    /// Stores the same hash form IsFieldChanged computes, so saving a value marks it unchanged
    /// until it differs again.
    /// </summary>
    static void SetFieldSavedValue(string field, string value)
    {
        using (MD5 md5 = MD5.Create())
        {
            md5.Initialize();
            md5.ComputeHash(Encoding.UTF8.GetBytes(value));
            string hash = Convert.ToBase64String(md5.Hash);
            PlayerPrefs.SetString("PfHash" + field, hash);
        }
    }
}
