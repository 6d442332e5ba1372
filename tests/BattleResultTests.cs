/*
 * Tests of what a finished battle gives the player. They cover extra gold from a money booster, a
 * tournament ticket from a deathmatch in an upper arena and the graphics quality prompt after a
 * slow battle. They also cover the rate-app prompt after one story fight and tournament points and
 * packs after a battle royale. Battles are started through the menu or StaticBattleGenerator and
 * fought with BattleTest.Fight.
 */
using System;
using System.Collections.Generic;
using BattleGenerator;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleResultTests : BattleTest
{
	private static void Booster(int id)
	{
		// The booster is added as a battle reward.
		PlayerDataManager.AddBooster(EntityProfilesDb.GetProfile(id) as BoosterProfile, RewardSource.Battle);
	}

	[Fact]
	public void AMoneyBoosterAddsToTheGoldWon()
	{
		Booster(2003);
		PlayerStats(60, 100);
		StoryFight(0);

		Assert.True(Fight());

		// Booster 2003 is expected to leave 150 gold after the story win.
		Assert.Equal(150, GameData.GetGameData().CurrentGold);
	}

	[Fact]
	public void ADeathmatchWonWithManyFragsInAnUpperArenaCanBringATournamentTicket()
	{
		OpenTournaments();
		Booster(2013);
		// With energy 2, the won ticket raises it to 3, below the maximum of 5.
		PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy = 2;
		PlayerStats(100, 200);
		// With 40 glory, the second card, ForceScrollTo(1), is started and Arena2 loads.
		Glory = 40;
		var menu = ArenaWindow(100);
		menu.ActiveWindow.GetComponentInChildren<DMScrollViewHelper>().ForceScrollTo(1);
		EngineHost.Click(menu.Button("Start"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("GoToFight"));

		Assert.True(Fight());

		Assert.Equal("Arena2", Arena.Root.name);
		Assert.Equal(1, Result.TournamentTicketCount);
		Assert.Equal(3, PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy);
	}

	[Fact]
	public void ASlowBattleOffersALowerQuality()
	{
		QualitySettingsParam.SavedQualitySetting = 2;
		PlayerStats(60, 100);
		StoryFight(0);

		// The battle runs with 1/15-second frames, at most 120 / (1/15) = 1800 frames. The quality
		// dialog is then expected within 4 more seconds.
		Assert.True(Fight(120f, 1f / 15f));
		EngineHost.RunSeconds(4f);
		var dialog = GameObject.Find(MessagesManager.DialogName);
		Assert.Equal("Graphics quality", dialog.transform.Find("Title").GetComponent<Text>().text);
		// Yes lowers the quality from 2 to 1, both in the running QualitySettings and in the saved
		// setting.
		EngineHost.Click(dialog.transform.Find("Yes").gameObject);

		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1, QualitySettingsParam.SavedQualitySetting);
	}

	[Fact]
	public void TheRateAppPromptFollowsTheSetTeamFight()
	{
		PlayerStats(100, 200);
		// The rate-app dialog is expected after the victory panel of the fight at story progress
		// 13.
		StoryFight(13);

		Assert.True(Fight());
		Panel("VictoryPanel");

		Assert.NotNull(GameObject.Find("RateAppDialog(Clone)"));
	}

	[Fact]
	public void ABattleRoyaleEndsWithTheTournamentsPointsAndPacks()
	{
		OpenTournaments();
		PlayerStats(100, 200);
		// The player's fighter comes first with strength 100 and health 200, followed by three
		// default tournament characters.
		var fighters = new List<HumanCharacter> { AdapterDataToRpg.SpawnerRpgObjectsByDataBase.GetHumanCharacter(PlayerDataManager.GetProfileMainPlayer(), true) };
		fighters[0].MaxSterngth = 100;
		fighters[0].MaxHealth = 200;
		for (var i = 0; i < 3; i++)
			fighters.Add(AdapterDataToRpg.SpawnerRpgObjectsByDataBase.GetHumanCharacter(PlayerDataManager.GetProfileTournament().TournamentSettingsModel.DefaultTournamentCharacterProfile, false));
		Menu();
		StaticBattleGenerator.Start(new BattleRoyalStartParams(4, new BattleRoyalResultHandler(0, 0, 1, 0), fighters.ToArray()));

		Assert.True(Fight());

		Assert.Equal("Arena4", Arena.Root.name);
		// Four fighters but three name labels over heads are expected.
		Assert.Equal(3, GameObject.FindObjectsOfType<NickNameOverHead>().Length);
		Assert.True(Result.IsPlayerAlive);
		// Points are 1, plus 2 per kill, plus 3. Three kills give 10 points. Six or more points,
		// meaning at least one kill, give 2 packs, and otherwise 1.
		var points = 1 + Result.KillingCount * 2 + 3;
		Assert.Equal(points, PlayerDataManager.GetCurrentTournamentUser().CountPoint);
		Assert.Equal(points >= 6 ? 2 : 1, PlayerDataManager.GetCurrentTournamentUser().CountTakeBonusPack);
		Assert.NotNull(Panel("DailyResultPanel"));
	}
}
