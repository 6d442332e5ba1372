/*
 * Signs in through LoadingScene or CloudSaverInitializer against server accounts held in memory.
 * It checks new-device accounts, bans, offline starts, reconnects, timeouts and the server clock.
 * SignInAmongRivals places the player among five leaderboard rivals to check how tournament
 * enemies are loaded.
 */
using System;
using System.Linq;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SignInTests : GameTest
{
	/// <summary>
	/// Waits up to 300 frames for the data to load, failing at once if it never does.
	/// </summary>
	private static void SignIn()
	{
		LoadingScene.Build();
		Assert.True(EngineHost.RunUntil(() => PlayerDataManager.IsDataLoaded, 300));
	}

	[Fact]
	public void ANewDeviceGetsAnAccountAndAGladiatorName()
	{
		SignIn();
		EngineHost.RunFrames(5);

		Assert.Equal(Me, CloudSaver.PlayFabId);
		Assert.StartsWith("Gladiator#", PlayFabStandIn.GetDisplayName(Me));
		Assert.Equal(PlayFabStandIn.GetDisplayName(Me), CloudSaver.DisplayName);
	}

	[Fact]
	public void ABannedAccountIsMarked()
	{
		// The account for this device exists and is banned before the loading scene starts.
		PlayFabStandIn.Ban(PlayFabStandIn.CreateAccount(SystemInfo.deviceUniqueIdentifier));

		LoadingScene.Build();
		EngineHost.RunFrames(10);

		Assert.True(BannedUserManager.IsBannedUser);
	}

	[Fact]
	public void AStartWithoutCloudSaveGoesOnAndPaysTheDatedGoldThatIsDue()
	{
		// A gold reward dated yesterday is already due when the start runs.
		GameData.GetGameData().RewardsByDates.Add(new GameData.GoldRewardByDate(500, DateTime.Now.AddDays(-1)));

		Build<CloudSaverInitializer>("Services").StartSaverInitializer(CloudSaveType.DontCloudSave);
		EngineHost.RunFrames(5);

		Assert.Null(CloudSaver.PlayFabId);
		Assert.Equal(500, GameData.GetGameData().CurrentGold);
		// Without cloud save there is no server id, but the due gold is still paid and nothing
		// throws a null reference.
		Assert.DoesNotContain(EngineHost.Errors, e => e.Contains("NullReference"));
	}

	[Fact]
	public void AReconnectAfterAFailedTestLoginSignsInTheSameWay()
	{
		// The test login fails while offline; after going back online, three more frames reconnect
		// it under the account found by the device's custom id.
		EngineHost.SetInternet(false);
		Build<CloudSaverInitializer>("Services").StartSaverInitializer(CloudSaveType.TestEditorId);
		EngineHost.RunFrames(3);
		EngineHost.SetInternet(true);

		Assert.False(CloudSaver.Instance.IsConnectedToPlayfab);
		EngineHost.RunFrames(3);

		Assert.True(CloudSaver.Instance.IsConnectedToPlayfab);
		Assert.Equal(PlayFabStandIn.FindByCustomId(SystemInfo.deviceUniqueIdentifier), CloudSaver.PlayFabId);
		Assert.Null(Me);
	}

	[Fact]
	public void ALoginThatNeverAnswersTimesOutAfterTenSeconds()
	{
		PlayFabStandIn.Unresponsive = true;
		LoadingScene.Build();

		// At 9.5 s no timeout is reported yet; by 10.5 s it is.
		EngineHost.RunSeconds(9.5f);
		Assert.DoesNotContain(EngineHost.Errors, e => e.Contains("timed out"));
		EngineHost.RunSeconds(1f);
		Assert.Contains(EngineHost.Errors, e => e.Contains("timed out"));
	}

	[Fact]
	public void TheServerClockIsTakenAndRunsTheTimers()
	{
		var serverNow = new DateTime(2026, 6, 1, 8, 0, 0, DateTimeKind.Utc);
		// The clock delegate captures serverNow, so the later assignment moves the server time.
		PlayFabStandIn.Clock = () => serverNow;
		SignIn();
		Assert.InRange((PlayerDataManager.ServerTime - serverNow).TotalSeconds, 0, 1);

		PlayerDataManager.AddBooster((PeldaTia.Framework.Data.Profiles.Items.BoosterProfile)PeldaTia.Framework.Data.Profiles.EntityProfilesDb.GetProfile(2000), PeldaTia.RewardSource.Astrology);
		serverNow = serverNow.AddDays(2);
		// Two days on the server clock plus 12 s of game time let the timers expire the booster.
		EngineHost.RunSeconds(12f);

		Assert.Empty(PlayerDataManager.GetCurrentAccount().Boosters);
	}

	[Fact]
	public void TheTournamentRivalsAreLoadedFromTheLeaderboard()
	{
		var rivals = SignInAmongRivals(0);
		// Names are sorted because the load order is not fixed; every rival has character profile
		// 5001.
		Assert.Equal(Enumerable.Range(0, 5).Select(i => "Rival " + i).OrderBy(n => n), rivals.Select(r => r.DisplayName).OrderBy(n => n));
		Assert.All(rivals, r => Assert.Equal(5001, r.CharacterProfile.Id));

		// The data changes twice before the rivals' replies come.
		PlayerDataManager.SaveProgress();
		PlayerDataManager.SaveProgress();
		// After both saves and ten frames the list still holds the same five rivals.
		EngineHost.RunFrames(10);
		PlayerDataManager.GetCurrentTournamentEnemy(r => rivals = r);
		Assert.Equal(Enumerable.Range(0, 5).Select(i => "Rival " + i).OrderBy(n => n), rivals.Select(r => r.DisplayName).OrderBy(n => n));
	}

	[Fact]
	public void ARivalWithoutSavedDataLeavesThePlaceToADefaultFighter()
	{
		var rivals = SignInAmongRivals(1);
		Assert.Equal(5, rivals.Count);
		// With firstWithData 1, rival 0 has no data, so rivals 1–4 keep their names and a default
		// "Gladiator#" fighter takes the fifth place.
		Assert.Equal(Enumerable.Range(1, 4).Select(i => "Rival " + i), rivals.Take(4).Select(r => r.DisplayName).OrderBy(n => n));
		Assert.StartsWith("Gladiator#", rivals[4].DisplayName);
	}

	// Five rivals around the player on the tournament's board; those from firstWithData on have
	// saved tournament data. Returns the rivals the game loaded after signing in.
	private System.Collections.Generic.List<TournamentProgress> SignInAmongRivals(int firstWithData)
	{
		var board = PlayerDataManager.GetProfileTournament().TournamentSettingsModel.LeaderBoardName;
		for (var i = 0; i < 5; i++)
		{
			var rival = PlayFabStandIn.CreateAccount("rival-" + i, "Rival " + i);
			// Rivals score 10 to 14, and the player at 12 sits among them.
			PlayFabStandIn.SetStatistic(rival, board, 10 + i);
			if (i >= firstWithData)
				PlayFabStandIn.SetUserData(rival, GameDataCloudSaverAdapter.AccountKey, PlayerDataManager.CompressString(JsonUtility.ToJson(new AccountModel())), PlayFab.ClientModels.UserDataPermission.Public);
		}
		PlayFabStandIn.SetStatistic(PlayFabStandIn.CreateAccount(SystemInfo.deviceUniqueIdentifier), board, 12);

		SignIn();
		EngineHost.RunFrames(10);

		var rivals = new System.Collections.Generic.List<TournamentProgress>();
		PlayerDataManager.GetCurrentTournamentEnemy(r => rivals = r);
		return rivals;
	}
}
