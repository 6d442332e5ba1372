// Host-side controls of the PlayFab stand-in (no counterpart in the real SDK): tests set up and
// read the in-process server through this class.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabStandIn
	{
		public sealed class PlayerEvent
		{
			public string EventId;
			public string EventName;
			public Dictionary<string, object> Body;
			public DateTime Timestamp;
		}

		// While set, calls are swallowed: no reply and no callback ever.
		public static bool Unresponsive { get; set; }

		// The server clock (GetTime, record times); null means DateTime.UtcNow.
		public static Func<DateTime> Clock { get; set; }

		// The country of accounts whose own country is not set; null means none.
		public static CountryCode? DefaultCountry { get; set; }

		// Forgets every account, statistic, title data entry and the session, and the settings above.
		public static void Reset()
		{
			PlayFabServer.Clear();
			Unresponsive = false;
			Clock = null;
			DefaultCountry = null;
		}

		// A null value removes the key.
		public static void SetTitleData(string key, string value)
		{
			if (value == null)
				PlayFabServer.titleData.Remove(key);
			else
				PlayFabServer.titleData[key] = value;
		}

		// Creates an account reached by LoginWithAndroidDeviceID with this id; returns its PlayFabId.
		public static string CreateAccount(string androidDeviceId, string displayName = null)
		{
			if (PlayFabServer.logins.ContainsKey("android:" + androidDeviceId))
				throw new ArgumentException("An account with device id " + androidDeviceId + " exists");
			var account = PlayFabServer.CreateAccount("android:" + androidDeviceId);
			account.DisplayName = displayName;
			return account.PlayFabId;
		}

		// The PlayFabId of the account of this Android device id, or null.
		public static string FindByDeviceId(string androidDeviceId)
		{
			return PlayFabServer.logins.TryGetValue("android:" + androidDeviceId, out var account) ? account.PlayFabId : null;
		}

		public static string FindByCustomId(string customId)
		{
			return PlayFabServer.logins.TryGetValue("custom:" + customId, out var account) ? account.PlayFabId : null;
		}

		public static string GetDisplayName(string playFabId)
		{
			return Account(playFabId).DisplayName;
		}

		public static void Ban(string playFabId, bool banned = true)
		{
			Account(playFabId).Banned = banned;
		}

		// Null puts the account back on DefaultCountry.
		public static void SetCountry(string playFabId, CountryCode? country)
		{
			Account(playFabId).Country = country;
		}

		// Sets the value in the statistic's current version, as UpdatePlayerStatistics does.
		public static void SetStatistic(string playFabId, string name, int value)
		{
			PlayFabServer.SetScore(Account(playFabId), name, value);
		}

		// The value in the given version (default current), or null when the player has none.
		public static int? GetStatistic(string playFabId, string name, uint? version = null)
		{
			if (!PlayFabServer.statistics.TryGetValue(name, out var statistic))
				return null;
			return statistic.In(version ?? statistic.Version).TryGetValue(Account(playFabId).PlayFabId, out var score) ? score.Value : (int?)null;
		}

		public static uint GetStatisticVersion(string name)
		{
			return PlayFabServer.statistics.TryGetValue(name, out var statistic) ? statistic.Version : 0;
		}

		// Starts a new version of the statistic; the old values stay under the old version.
		// Returns the new version.
		public static uint ResetStatistic(string name)
		{
			if (!PlayFabServer.statistics.TryGetValue(name, out var statistic))
				PlayFabServer.statistics[name] = statistic = new PlayFabServer.Statistic();
			return ++statistic.Version;
		}

		// Writes one record as UpdateUserData does (the DataVersion goes up); a null value removes it.
		public static void SetUserData(string playFabId, string key, string value, UserDataPermission permission = UserDataPermission.Private)
		{
			PlayFabServer.SetData(Account(playFabId), new Dictionary<string, string> { { key, value } }, permission);
		}

		public static string GetUserData(string playFabId, string key)
		{
			return Account(playFabId).Data.TryGetValue(key, out var record) ? record.Value : null;
		}

		public static uint GetDataVersion(string playFabId)
		{
			return Account(playFabId).DataVersion;
		}

		public static IReadOnlyList<PlayerEvent> GetEvents(string playFabId)
		{
			return Account(playFabId).Events;
		}

		public static string GetPushToken(string playFabId)
		{
			return Account(playFabId).PushToken;
		}

		private static PlayFabAccount Account(string playFabId)
		{
			if (playFabId != null && PlayFabServer.accounts.TryGetValue(playFabId, out var account))
				return account;
			throw new ArgumentException("No PlayFab account " + playFabId);
		}
	}
}
