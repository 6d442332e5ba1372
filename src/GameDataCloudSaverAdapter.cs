using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Systems;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Maps the game's data to the server: the save file as private data, the account (compressed
/// JSON, which rivals read) as public data, tournament points and arena glory as statistics. It
/// hands the title data to the events schedule and the version check, and applies the rewards the
/// server left in "playerReward".
/// </summary>
public class GameDataCloudSaverAdapter : ICloudSaverAdapter
{
	public const string GameDataKey = "gameData";
	public const string AccountKey = "accountModel";
	public const string RewardKey = "playerReward";
	public const string VersionKey = "Version";

	private bool _needCleanPlayerReward;

	public Dictionary<string, string> GetDataToSave()
	{
		using (var stream = new MemoryStream())
		{
			new BinaryFormatter().Serialize(stream, GameData.GetGameData());
			return new Dictionary<string, string> { { GameDataKey, Convert.ToBase64String(stream.ToArray()) } };
		}
	}

	public Dictionary<string, string> GetPublicDataToSave()
	{
		var account = JsonUtility.ToJson(PlayerDataManager.GetCurrentAccount());
		return new Dictionary<string, string> { { AccountKey, PlayerDataManager.CompressString(account) } };
	}

	// Points of every announced tournament and the glory of the arena season, by leaderboard.
	public Dictionary<string, int> GetStatisticsToSave()
	{
		var statistics = new Dictionary<string, int>();
		foreach (var tournament in EventsSchedule.Tournaments)
			statistics[tournament.TournamentSettingsProfile.TournamentSettingsModel.LeaderBoardName] = PlayerDataManager.GetCurrentTournamentUser(tournament).CountPoint;
		statistics[PlayerDataManager.GetProfileArena().ArenaSettingsModel.LeaderBoardName] = PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint;
		return statistics;
	}

	public List<string> GetListStatistics()
	{
		return GetStatisticsToSave().Keys.ToList();
	}

	// Points on the server that the device does not have (a new install) are taken back.
	public void OnStatisticsLoaded(Dictionary<string, int> statistics)
	{
		int value;
		foreach (var tournament in EventsSchedule.Tournaments)
		{
			var user = PlayerDataManager.GetCurrentTournamentUser(tournament);
			if (statistics.TryGetValue(tournament.TournamentSettingsProfile.TournamentSettingsModel.LeaderBoardName, out value) && value > user.CountPoint)
				user.CountPoint = value;
		}
		var arena = PlayerDataManager.GetCurrentArenaProgressProperty();
		if (statistics.TryGetValue(PlayerDataManager.GetProfileArena().ArenaSettingsModel.LeaderBoardName, out value) && value > arena.CountPoint)
			arena.CountPoint = value;
	}

	/// <summary>
	/// The server's data is newer than the device's (or the device is new): it replaces the save
	/// file and the account.
	/// </summary>
	public void OnDataLoaded(Dictionary<string, UserDataRecord> data)
	{
		UserDataRecord record;
		if (data.TryGetValue(GameDataKey, out record))
		{
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, GameData._saveFileName), Convert.FromBase64String(record.Value));
			GameData.Unload();
		}
		if (data.TryGetValue(AccountKey, out record))
			PlayerDataManager.SetCurrentAccount(JsonUtility.FromJson<AccountModel>(PlayerDataManager.DecompressString(record.Value)));
		if (data.TryGetValue(RewardKey, out record) && PlayerDataManagerExtended.AddPlayerRewardPlayFab(record.Value))
			_needCleanPlayerReward = true;
	}

	public bool IsNeedCleanPlayerReward()
	{
		return _needCleanPlayerReward;
	}

	// The applied rewards are cleared on the server so they are not given again.
	public Dictionary<string, string> GetPlayerRewardToSave()
	{
		_needCleanPlayerReward = false;
		return new Dictionary<string, string> { { RewardKey, "" } };
	}

	public void OnAppDataLoaded(Dictionary<string, string> titleData)
	{
		EventsSchedule.Load(titleData);
		string version;
		if (titleData.TryGetValue(VersionKey, out version))
			NewVersionGame.CurrentVersionGame(version);
	}
}
