using System.Collections.Generic;
using PlayFab.ClientModels;

/// <summary>
/// How the player signs in to the server; DontCloudSave keeps everything on the device.
/// </summary>
public enum CloudSaveType
{
	DontCloudSave,
	AppleGameCenter,
	AndroidDeviceId,
	GooglePlayGames,
	TestEditorId
}

public enum ConnectingState
{
	disconnected,
	connecting,
	connected
}

/// <summary>
/// What CloudSaver saves and loads: private and public user data by key, statistics, the title
/// data and the rewards the server left for the player.
/// </summary>
public interface ICloudSaverAdapter
{
	Dictionary<string, string> GetDataToSave();
	Dictionary<string, string> GetPublicDataToSave();
	Dictionary<string, int> GetStatisticsToSave();
	List<string> GetListStatistics();
	bool IsNeedCleanPlayerReward();
	Dictionary<string, string> GetPlayerRewardToSave();
	void OnDataLoaded(Dictionary<string, UserDataRecord> data);
	void OnStatisticsLoaded(Dictionary<string, int> statistics);
	void OnAppDataLoaded(Dictionary<string, string> titleData);
}

/// <summary>
/// Set when the server refuses the account or the player's region is barred.
/// </summary>
public static class BannedUserManager
{
	public static bool IsBannedUser { get; set; }
}
