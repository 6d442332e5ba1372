// Stand-in for the PlayFab title's server: accounts, user data, versioned statistics and the
// leaderboards computed from them, title data, events. It lives in static memory for the process,
// so it outlives an app quit (EngineHost.Reset); the client session does not.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	/// <summary>
	/// Keeps the title's accounts, login keys, versioned statistics and title data in static
	/// dictionaries that Clear empties; statistic and user-data writes go through SetScore and
	/// SetData, and Ranking sorts one statistic version into a leaderboard whose Position counts
	/// from 0.
	/// </summary>
	internal sealed class PlayFabAccount
	{
		public string PlayFabId;
		public string DisplayName;
		public bool Banned;
		public CountryCode? Country;
		public uint DataVersion;
		public string PushToken;
		public readonly Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
		public readonly List<PlayFabStandIn.PlayerEvent> Events = new List<PlayFabStandIn.PlayerEvent>();
	}

	internal static class PlayFabServer
	{
		// A player's value in one version of a statistic; Order tells who reached it first.
		internal sealed class Score
		{
			public int Value;
			public long Order;
		}

		internal sealed class Statistic
		{
			public uint Version;
			public readonly Dictionary<uint, Dictionary<string, Score>> Versions = new Dictionary<uint, Dictionary<string, Score>>();

			public Dictionary<string, Score> In(uint version)
			{
				if (!Versions.TryGetValue(version, out var scores))
					Versions[version] = scores = new Dictionary<string, Score>();
				return scores;
			}
		}

		internal static readonly Dictionary<string, PlayFabAccount> accounts = new Dictionary<string, PlayFabAccount>();
		// Login key ("android:<id>", "custom:<id>", "gamecenter:<id>") to account.
		internal static readonly Dictionary<string, PlayFabAccount> logins = new Dictionary<string, PlayFabAccount>();
		internal static readonly Dictionary<string, Statistic> statistics = new Dictionary<string, Statistic>();
		internal static readonly Dictionary<string, string> titleData = new Dictionary<string, string>();
		/// <summary>
		/// Account ids are drawn from a fixed seed that Clear restores, so the same order of
		/// account creations gives the same PlayFabIds in every run, whereas PlayFab assigns its
		/// own.
		/// </summary>
		private static System.Random ids = new System.Random(7);
		private static long order;

		// The client session: the account this app run logged in as.
		internal static PlayFabAccount session;

		static PlayFabServer()
		{
			Engine.Resetting += () => session = null;
		}

		internal static DateTime Now
		{
			get { return PlayFabStandIn.Clock != null ? PlayFabStandIn.Clock() : DateTime.UtcNow; }
		}

		internal static void Clear()
		{
			accounts.Clear();
			logins.Clear();
			statistics.Clear();
			titleData.Clear();
			ids = new System.Random(7);
			order = 0;
			session = null;
		}

		internal static PlayFabServerException Fail(PlayFabErrorCode code, string message)
		{
			return new PlayFabServerException(code, message);
		}

		internal static PlayFabAccount CreateAccount(string loginKey)
		{
			string id;
			do
				id = ids.Next().ToString("X8") + ids.Next().ToString("X8");
			while (accounts.ContainsKey(id));
			var account = new PlayFabAccount { PlayFabId = id };
			accounts[id] = account;
			logins[loginKey] = account;
			return account;
		}

		internal static PlayFabAccount Find(string playFabId)
		{
			if (playFabId != null && accounts.TryGetValue(playFabId, out var account))
				return account;
			throw Fail(PlayFabErrorCode.AccountNotFound, "No account with PlayFabId " + playFabId);
		}

		internal static void SetScore(PlayFabAccount account, string name, int value)
		{
			if (!statistics.TryGetValue(name, out var statistic))
				statistics[name] = statistic = new Statistic();
			var scores = statistic.In(statistic.Version);
			if (!scores.TryGetValue(account.PlayFabId, out var score) || score.Value != value)
				scores[account.PlayFabId] = new Score { Value = value, Order = ++order };
		}

		internal static void SetData(PlayFabAccount account, Dictionary<string, string> data, UserDataPermission permission)
		{
			foreach (var pair in data)
			{
				if (pair.Value == null)
					account.Data.Remove(pair.Key);
				else
					account.Data[pair.Key] = new UserDataRecord { Value = pair.Value, LastUpdated = Now, Permission = permission };
			}
			account.DataVersion++;
		}

		// The whole board of one statistic version, highest first, ties by who got there first;
		// `include`, when it has no value, is listed last with 0.
		internal static List<PlayerLeaderboardEntry> Ranking(string name, int? version, PlayFabAccount include)
		{
			if (string.IsNullOrEmpty(name))
				throw Fail(PlayFabErrorCode.InvalidParams, "StatisticName is required");
			if (version < 0)
				throw Fail(PlayFabErrorCode.InvalidParams, "Version must not be negative");
			statistics.TryGetValue(name, out var statistic);
			var scores = statistic == null
				? new Dictionary<string, Score>()
				: statistic.In(version.HasValue ? (uint)version.Value : statistic.Version);
			var board = scores.OrderByDescending(s => s.Value.Value).ThenBy(s => s.Value.Order)
				.Select(s => Entry(accounts[s.Key], s.Value.Value)).ToList();
			if (include != null && !scores.ContainsKey(include.PlayFabId))
				board.Add(Entry(include, 0));
			for (var i = 0; i < board.Count; i++)
				board[i].Position = i;
			return board;
		}

		private static PlayerLeaderboardEntry Entry(PlayFabAccount account, int value)
		{
			return new PlayerLeaderboardEntry { PlayFabId = account.PlayFabId, DisplayName = account.DisplayName, StatValue = value };
		}

		internal static int Count(int? maxResultsCount)
		{
			var count = maxResultsCount ?? 10;
			if (count < 0 || count > 100)
				throw Fail(PlayFabErrorCode.InvalidParams, "MaxResultsCount must be 0 to 100");
			return count;
		}
	}
}
