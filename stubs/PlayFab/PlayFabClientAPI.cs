// Stand-in for the PlayFab SDK's client API: each call is answered by the in-process server
// (PlayFabServer) on a later frame through Engine.Post, never inside the call. Offline calls fail
// with ConnectionError; calls other than logins need a login made earlier in this app run.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		public static bool IsClientLoggedIn()
		{
			return PlayFabServer.session != null;
		}

		/// <summary>
		/// extraHeaders is ignored here and in every call below, unlike the real SDK, which adds
		/// them as headers to the HTTP request.
		/// </summary>
		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("LoginWithAndroidDeviceID", request, resultCallback, errorCallback, customData, false,
				a => Login("android:", request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters));
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("LoginWithCustomID", request, resultCallback, errorCallback, customData, false,
				a => Login("custom:", request.CustomId, request.CreateAccount, request.InfoRequestParameters));
		}

		public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("LoginWithGameCenter", request, resultCallback, errorCallback, customData, false,
				a => Login("gamecenter:", request.PlayerId, request.CreateAccount, request.InfoRequestParameters));
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetAccountInfo", request, resultCallback, errorCallback, customData, true, self =>
			{
				var account = request.PlayFabId == null ? self : PlayFabServer.Find(request.PlayFabId);
				return new GetAccountInfoResult
				{
					AccountInfo = new UserAccountInfo { PlayFabId = account.PlayFabId, TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } }
				};
			});
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("UpdateUserTitleDisplayName", request, resultCallback, errorCallback, customData, true, self =>
			{
				var name = request.DisplayName;
				if (name == null || name.Length < 3 || name.Length > 25)
					throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be 3 to 25 characters");
				if (PlayFabServer.accounts.Values.Any(a => a != self && string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
					throw PlayFabServer.Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
				self.DisplayName = name;
				return new UpdateUserTitleDisplayNameResult { DisplayName = name };
			});
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetUserData", request, resultCallback, errorCallback, customData, true, self =>
			{
				var account = request.PlayFabId == null ? self : PlayFabServer.Find(request.PlayFabId);
				var data = new Dictionary<string, UserDataRecord>();
				if (!(account.DataVersion <= request.IfChangedFromDataVersion))
					foreach (var pair in account.Data)
						if ((request.Keys == null || request.Keys.Contains(pair.Key))
							&& (account == self || pair.Value.Permission == UserDataPermission.Public))
							data[pair.Key] = new UserDataRecord { Value = pair.Value.Value, LastUpdated = pair.Value.LastUpdated, Permission = pair.Value.Permission };
				return new GetUserDataResult { Data = data, DataVersion = account.DataVersion };
			});
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("UpdateUserData", request, resultCallback, errorCallback, customData, true, self =>
			{
				if (request.Data == null || request.Data.Keys.Any(string.IsNullOrEmpty))
					throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "Data with non-empty keys is required");
				PlayFabServer.SetData(self, request.Data, request.Permission ?? UserDataPermission.Private);
				return new UpdateUserDataResult { DataVersion = self.DataVersion };
			});
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("UpdatePlayerStatistics", request, resultCallback, errorCallback, customData, true, self =>
			{
				if (request.Statistics == null || request.Statistics.Count == 0 || request.Statistics.Any(s => s == null || string.IsNullOrEmpty(s.StatisticName)))
					throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "Statistics with names are required");
				foreach (var update in request.Statistics)
					PlayFabServer.SetScore(self, update.StatisticName, update.Value);
				return new UpdatePlayerStatisticsResult();
			});
		}

		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetPlayerStatistics", request, resultCallback, errorCallback, customData, true, self =>
			{
				var values = new List<StatisticValue>();
				foreach (var pair in PlayFabServer.statistics)
					if ((request.StatisticNames == null || request.StatisticNames.Count == 0 || request.StatisticNames.Contains(pair.Key))
						&& pair.Value.In(pair.Value.Version).TryGetValue(self.PlayFabId, out var score))
						values.Add(new StatisticValue { StatisticName = pair.Key, Value = score.Value, Version = pair.Value.Version });
				return new GetPlayerStatisticsResult { Statistics = values };
			});
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetLeaderboard", request, resultCallback, errorCallback, customData, true, self =>
			{
				var count = PlayFabServer.Count(request.MaxResultsCount);
				if (request.StartPosition < 0)
					throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "StartPosition must not be negative");
				var board = PlayFabServer.Ranking(request.StatisticName, request.Version, null);
				return new GetLeaderboardResult { Leaderboard = board.Skip(request.StartPosition).Take(count).ToList() };
			});
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetLeaderboardAroundPlayer", request, resultCallback, errorCallback, customData, true, self =>
			{
				var count = PlayFabServer.Count(request.MaxResultsCount);
				var player = request.PlayFabId == null ? self : PlayFabServer.Find(request.PlayFabId);
				var board = PlayFabServer.Ranking(request.StatisticName, request.Version, player);
				var at = board.FindIndex(e => e.PlayFabId == player.PlayFabId);
				var start = Math.Max(0, Math.Min(at - (count - 1) / 2, board.Count - count));
				return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
			});
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetTitleData", request, resultCallback, errorCallback, customData, true, self => new GetTitleDataResult
			{
				Data = PlayFabServer.titleData.Where(p => request.Keys == null || request.Keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)
			});
		}

		public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("WritePlayerEvent", request, resultCallback, errorCallback, customData, true, self =>
			{
				if (string.IsNullOrEmpty(request.EventName))
					throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "EventName is required");
				var recorded = new PlayFabStandIn.PlayerEvent
				{
					EventId = Guid.NewGuid().ToString("N"),
					EventName = request.EventName,
					Body = request.Body == null ? new Dictionary<string, object>() : new Dictionary<string, object>(request.Body),
					Timestamp = PlayFabServer.Now
				};
				self.Events.Add(recorded);
				return new WriteEventResponse { EventId = recorded.EventId };
			});
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("GetTime", request, resultCallback, errorCallback, customData, true, self => new GetTimeResult { Time = PlayFabServer.Now });
		}

		public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Send("AndroidDevicePushNotificationRegistration", request, resultCallback, errorCallback, customData, true, self =>
			{
				if (string.IsNullOrEmpty(request.DeviceToken))
					throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "DeviceToken is required");
				self.PushToken = request.DeviceToken;
				return new AndroidDevicePushNotificationRegistrationResult();
			});
		}

		private static LoginResult Login(string kind, string id, bool? createAccount, GetPlayerCombinedInfoRequestParams info)
		{
			if (string.IsNullOrEmpty(id))
				throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "An id is required to log in");
			var created = false;
			if (!PlayFabServer.logins.TryGetValue(kind + id, out var account))
			{
				if (createAccount != true)
					throw PlayFabServer.Fail(PlayFabErrorCode.AccountNotFound, "User not found");
				account = PlayFabServer.CreateAccount(kind + id);
				created = true;
			}
			if (account.Banned)
				throw PlayFabServer.Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
			PlayFabServer.session = account;
			var result = new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
			if (info != null)
			{
				result.InfoResultPayload = new GetPlayerCombinedInfoResultPayload();
				if (info.GetPlayerProfile)
				{
					var profile = new PlayerProfileModel { PlayFabId = account.PlayFabId };
					if (info.ProfileConstraints != null && info.ProfileConstraints.ShowLocations)
					{
						var country = account.Country ?? PlayFabStandIn.DefaultCountry;
						profile.Locations = new List<LocationModel>();
						if (country.HasValue)
							profile.Locations.Add(new LocationModel { CountryCode = country });
					}
					result.InfoResultPayload.PlayerProfile = profile;
				}
			}
			return result;
		}

		// The session is read when the call is made; the server handles the request and the
		// reply comes back in the next frame.
		private static void Send<TResult>(string api, object request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData, bool needsLogin, Func<PlayFabAccount, TResult> handle)
			where TResult : PlayFabResultCommon
		{
			if (PlayFabStandIn.Unresponsive)
				return;
			var caller = PlayFabServer.session;
			var offline = Application.internetReachability == NetworkReachability.NotReachable;
			Engine.Post(() =>
			{
				TResult result = null;
				PlayFabError error = null;
				try
				{
					if (offline)
						throw PlayFabServer.Fail(PlayFabErrorCode.ConnectionError, "Cannot reach the server");
					if (request == null)
						throw PlayFabServer.Fail(PlayFabErrorCode.InvalidParams, "The request is missing");
					if (needsLogin && caller == null)
						throw PlayFabServer.Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
					if (needsLogin && caller.Banned)
						throw PlayFabServer.Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
					result = handle(caller);
					result.CustomData = customData;
				}
				catch (PlayFabServerException e)
				{
					error = new PlayFabError { ApiEndpoint = "/Client/" + api, Error = e.Code, ErrorMessage = e.Message, CustomData = customData };
				}
				if (error != null)
					errorCallback?.Invoke(error);
				else
					resultCallback?.Invoke(result);
			});
		}
	}
}
