/*
 * Tests of cloud saving against PlayFabStandIn. SignIn builds the loading scene and waits until
 * the player data is loaded. The tests check what SaveProgress uploads (game data, the compressed
 * account and the arena glory statistic) and that the data version rises by one per save. They
 * also check that a reinstall gets its save back and that title data set before sign-in is read
 * during loading.
 */
using System;
using System.IO;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Systems;
using PlayFab;
using UnityEngine;
using Xunit;

public class CloudSaveTests : GameTest
{
	private static void SignIn()
	{
		LoadingScene.Build();
		// Waits up to 300 frames for the loaded data, then lets one more second pass.
		Assert.True(EngineHost.RunUntil(() => PlayerDataManager.IsDataLoaded, 300));
		EngineHost.RunSeconds(1f);
	}

	[Fact]
	public void SavesSendTheChangedDataThePublicAccountAndThePoints()
	{
		SignIn();
		PlayerDataManager.GetCurrentAccount().StoryProgress = 4;
		PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint = 33;
		PlayerDataManager.SaveProgress();
		EngineHost.RunFrames(3);
		var afterFirst = PlayFabStandIn.GetDataVersion(Me);
		Assert.NotNull(PlayFabStandIn.GetUserData(Me, GameDataCloudSaverAdapter.GameDataKey));
		// The account is stored compressed: it is decompressed and then parsed from JSON.
		var account = JsonUtility.FromJson<AccountModel>(PlayerDataManager.DecompressString(PlayFabStandIn.GetUserData(Me, GameDataCloudSaverAdapter.AccountKey)));
		Assert.Equal(4, account.StoryProgress);
		Assert.Equal(33, PlayFabStandIn.GetStatistic(Me, "ArenaGloryLeaderboard"));

		EngineHost.RunSeconds(1f);
		PlayerDataManager.SaveProgress();
		EngineHost.RunFrames(3);

		// A second save a second later raises the data version by exactly one.
		Assert.Equal(afterFirst + 1, PlayFabStandIn.GetDataVersion(Me));
	}

	[Fact]
	public void AFreshInstallOnTheSameDeviceGetsItsSaveBack()
	{
		SignIn();
		GameData.GetGameData().CurrentGold = 777;
		GameData.GetGameData().Save();
		EngineHost.RunSeconds(1f);
		PlayerDataManager.GetCurrentAccount().StoryProgress = 9;
		PlayerDataManager.SaveProgress();
		EngineHost.RunFrames(3);

		// After Reinstall the local gold reads 0, so the 777 afterwards can only come from the
		// cloud save.
		Reinstall();
		Assert.Equal(0, GameData.GetGameData().CurrentGold);
		SignIn();

		Assert.Equal(777, GameData.GetGameData().CurrentGold);
		Assert.Equal(9, PlayerDataManager.GetCurrentAccount().StoryProgress);
	}

	[Fact]
	public void TheTitleDataSetsTheEventsAndTheStoreVersion()
	{
		// Title data set before SignIn is read while loading. Tournament 4001 then reports index
		// 42, and version "1.2.0" marks a new version.
		PlayFabStandIn.SetTitleData(EventsSchedule.TournamentsKey, "{\"Tournaments\":[{\"TournamentId\":4001,\"TournamentIndex\":42}]}");
		PlayFabStandIn.SetTitleData(GameDataCloudSaverAdapter.VersionKey, "1.2.0");

		SignIn();

		Assert.True(EventsSchedule.Loaded);
		Assert.Equal(42, PlayerDataManager.AvailableTournament.TournamentIndex);
		Assert.True(NewVersionGame.IsNewVersion);
	}
}
