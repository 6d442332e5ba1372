// Stand-in for the PlayFab SDK's client models (PlayFab.ClientModels): the requests, results and
// records of the calls the game makes, as plain public fields.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	/// <summary>
	/// The real SDK's PlayFabResultCommon also has a Request field holding the request that was
	/// sent; this stub has only CustomData, so no result here carries its request.
	/// </summary>
	public class PlayFabResultCommon
	{
		public object CustomData;
	}

	// Login

	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetPlayerProfile;
		public bool GetTitleData;
		public bool GetUserAccountInfo;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	public class PlayerProfileViewConstraints
	{
		public bool ShowLocations;
	}

	public class LoginWithAndroidDeviceIDRequest
	{
		public string AndroidDeviceId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithGameCenterRequest
	{
		public string PlayerId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	/// <summary>
	/// The real LoginResult also carries a SessionTicket and an EntityToken, which this stub leaves
	/// out, so code built against it cannot read them.
	/// </summary>
	public class LoginResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public bool NewlyCreated;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class GetPlayerCombinedInfoResultPayload
	{
		public PlayerProfileModel PlayerProfile;
	}

	public class PlayerProfileModel
	{
		public string PlayFabId;
		public List<LocationModel> Locations;
	}

	public class LocationModel
	{
		public CountryCode? CountryCode;
	}

	// ISO 3166-1 alpha-2 codes; a subset.
	public enum CountryCode
	{
		AE, AR, AT, AU, AZ, BE, BG, BR, BY, CA, CH, CN, CY, CZ, DE, DK, EE, EG, ES, FI, FR, GB, GE, GR,
		HK, HR, HU, ID, IE, IL, IN, IS, IT, JP, KR, KZ, LI, LT, LU, LV, MT, MX, NL, NO, NZ, PH, PL, PT,
		RO, RS, RU, SA, SE, SG, SI, SK, TH, TR, TW, UA, US, UZ, VN, ZA
	}

	// Account and display name

	public class GetAccountInfoRequest
	{
		public string PlayFabId;
	}

	public class GetAccountInfoResult : PlayFabResultCommon
	{
		public UserAccountInfo AccountInfo;
	}

	public class UserAccountInfo
	{
		public string PlayFabId;
		public UserTitleInfo TitleInfo;
	}

	public class UserTitleInfo
	{
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameRequest
	{
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
	{
		public string DisplayName;
	}

	// User data

	public enum UserDataPermission
	{
		Private,
		Public
	}

	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
		public UserDataPermission? Permission;
	}

	public class GetUserDataRequest
	{
		public List<string> Keys;
		public string PlayFabId;
		public uint? IfChangedFromDataVersion;
	}

	public class GetUserDataResult : PlayFabResultCommon
	{
		public Dictionary<string, UserDataRecord> Data;
		public uint DataVersion;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
		public UserDataPermission? Permission;
	}

	public class UpdateUserDataResult : PlayFabResultCommon
	{
		public uint DataVersion;
	}

	// Statistics and leaderboards

	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	public class StatisticValue
	{
		public string StatisticName;
		public int Value;
		public uint Version;
	}

	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult : PlayFabResultCommon
	{
	}

	public class GetPlayerStatisticsRequest
	{
		public List<string> StatisticNames;
	}

	public class GetPlayerStatisticsResult : PlayFabResultCommon
	{
		public List<StatisticValue> Statistics;
	}

	public class GetLeaderboardRequest
	{
		public string StatisticName;
		public int StartPosition;
		public int? MaxResultsCount;
		public int? Version;
	}

	public class GetLeaderboardResult : PlayFabResultCommon
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class GetLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
		public string PlayFabId;
		public int? MaxResultsCount;
		public int? Version;
	}

	public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class PlayerLeaderboardEntry
	{
		public string PlayFabId;
		public string DisplayName;
		public int Position;
		public int StatValue;
	}

	// Title data, events, time, push, catalog

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult : PlayFabResultCommon
	{
		public Dictionary<string, string> Data;
	}

	public class WriteClientPlayerEventRequest
	{
		public string EventName;
		public Dictionary<string, object> Body;
	}

	public class WriteEventResponse : PlayFabResultCommon
	{
		public string EventId;
	}

	public class GetTimeRequest
	{
	}

	public class GetTimeResult : PlayFabResultCommon
	{
		public DateTime Time;
	}

	public class AndroidDevicePushNotificationRegistrationRequest
	{
		public string DeviceToken;
	}

	public class AndroidDevicePushNotificationRegistrationResult : PlayFabResultCommon
	{
	}

	public class GetCatalogItemsResult : PlayFabResultCommon
	{
		public List<CatalogItem> Catalog;
	}

	public class CatalogItem
	{
		public string DisplayName;
		public string Description;
	}
}
