/*
 * Drives story fights through the shared battle harness. Each test sets up the player and starts a
 * story fight by its index. Where the outcome matters, it plays the fight with Fight and then
 * checks the stored progress, the gold and the panels that follow.
 */
using System.Linq;
using BattleGenerator;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using TPC_Controller;
using UnityEngine;
using Xunit;

public class StoryFightTests : BattleTest
{
	[Fact]
	public void TheFightButtonStartsTheNextStoryFightWithThePlayerBoosted()
	{
		// Both boosters are added before the fight starts, so their effect is already in the
		// player's warrior, which the last two asserts read from slot 0.
		PlayerDataManager.AddBooster(EntityProfilesDb.GetProfile(2001) as BoosterProfile, RewardSource.Battle);
		PlayerDataManager.AddBooster(EntityProfilesDb.GetProfile(2007) as BoosterProfile, RewardSource.Battle);

		StoryFight(0);

		var battle = StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch;
		Assert.Equal(BattleStartParamsType.DeathMatch, battle.Type);
		Assert.Equal("Arena1", Arena.Root.name);
		// Slot 0 has no name and stands for the player; the other two slots hold the opponents.
		Assert.Equal(new[] { null, "Thief", "Thief" }, battle.Warriors.Select(w => w.Name));
		Assert.Equal(12f, battle.Warriors[0].MaxHealth, 3);
		Assert.Equal(1f, battle.Warriors[0].MaxPassiveBlock, 3);
	}

	[Fact]
	public void AWonStoryFightAdvancesTheStoryAndPaysItsGold()
	{
		PlayerStats(60, 100);
		StoryFight(0);

		Assert.True(Fight());

		// Winning the fight at index 0 moves the story to 1; the team fight below, at index 2,
		// moves it to 3.
		Assert.Equal(1, PlayerDataManager.GetCurrentProgressStory());
		Assert.Equal(100, GameData.GetGameData().CurrentGold);
		Assert.NotNull(Panel("VictoryPanel"));
	}

	[Fact]
	public void ATeamFightIsWonWithTheAlliesWhenNoEnemyStands()
	{
		PlayerStats(60, 100);
		StoryFight(2);
		var battle = StaticBattleGenerator.CurrentBattleParams as BattleSPCommandMatchParams;
		Assert.Equal(new[] { 2, 2 }, battle.Wariors.Select(team => team.Length));
		Assert.Equal(2, StaticBattleGenerator.CurrentEnemiesCount);

		Assert.True(Fight());

		Assert.True(Result.IsPlayerAlive);
		Assert.Equal(0, StaticBattleGenerator.CurrentEnemiesCount);
		Assert.Equal(3, PlayerDataManager.GetCurrentProgressStory());
	}

	[Fact]
	public void TheLastFightOfALeagueGivesTheLeaguesChest()
	{
		PlayerStats(60, 100);
		StoryFight(5);
		Assert.True(Fight());

		var panel = Panel("LeagueRewardPanel");
		Assert.NotEmpty(panel.Find("Rewards").GetComponentsInChildren<GladiatorMainMenu.RewardElement>(true));
		EngineHost.Click(panel.Find("Open"));
		EngineHost.RunSeconds(6f);
		EngineHost.Click(panel.Find("Take"));
		Assert.NotNull(Panel("NewLeaguePanel"));
	}
}
