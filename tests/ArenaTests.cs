/*
 * Arena tests that drive the menu and battle flow of BattleTest by clicking buttons and running
 * frames through EngineHost. They check that starting a deathmatch takes a 10-gold bet and that a
 * won fight pays per frag and adds glory while a lost one takes glory. They also check that
 * boosters change the fighter's stats, that locked arenas hide their buttons and that Buy opens
 * the store. The last test checks how DMSettings moves difficulty on win and loss streaks.
 */
using System.Linq;
using BattleGenerator;
using DZ_RPG_Engine;
using GGBoosters;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using TPC_Controller;
using UnityEngine;
using Xunit;

public class ArenaTests : BattleTest
{
	[Fact]
	public void AStartTakesTheBetAndAWonDeathmatchPaysForFragsAndGivesGlory()
	{
		// Strength 60 and health 100 let the player win the first arena.
		PlayerStats(60, 100);
		var menu = ArenaWindow(100);

		EngineHost.Click(menu.Button("Start"));
		EngineHost.RunFrame();
		// 100 gold less the 10-gold bet leaves 90 once Start is clicked.
		Assert.Equal(90, GameData.GetGameData().CurrentGold);
		Assert.Equal("CanvasBoostersArena(Clone)", menu.ActiveWindow.name);

		EngineHost.Click(menu.Button("GoToFight"));
		Assert.True(Fight());

		Assert.True(Result.IsPlayerAlive);
		Assert.Equal(5, Result.KillingCount);
		// Six warriors and five kills mean every opponent was killed.
		Assert.Equal(6, (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors.Length);
		// Each frag pays 10: 90 + 5 × 10 = 140.
		Assert.Equal(90 + 5 * 10, GameData.GetGameData().CurrentGold);
		Assert.Equal(5 + 5, Glory);
		Assert.NotNull(Panel("VictoryPanel"));
		Assert.False(Arena.Controls.activeSelf);
	}

	[Fact]
	public void AnArmorBoosterRaisesThePassiveBlockAndAnEnduranceBoosterTheEndurance()
	{
		PlayerDataManager.AddBooster(EntityProfilesDb.GetProfile(2007) as BoosterProfile, RewardSource.Battle);
		PlayerDataManager.AddBooster(EntityProfilesDb.GetProfile(2002) as BoosterProfile, RewardSource.Battle);

		StartArenaFight();

		// Warriors[0] is the player's fighter, and its stats show the effect of boosters 2007 and
		// 2002.
		var player = (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors[0];
		Assert.Equal(1f, player.MaxPassiveBlock, 3);
		Assert.Equal(12f, player.MaxEndurence, 3);
	}

	[Fact]
	public void EachArenaHasACardAndALockedOneCannotBeStarted()
	{
		// With 5 gold, below the 10-gold bet, the first card shows Buy in place of Start.
		var menu = ArenaWindow(5);
		var scroller = menu.ActiveWindow.GetComponentInChildren<DMScrollViewHelper>();

		Assert.Equal(4, menu.ActiveWindow.GetComponentsInChildren<DeathmatchCard>().Length);
		Assert.Equal(0, scroller.CurrentDeathMatch.Config.ArenaId);
		Assert.False(menu.Button("Start").gameObject.activeSelf);
		Assert.True(menu.Button("Buy").gameObject.activeSelf);

		// The second card is locked, so it shows the lock image and hides both Buy and AdsPass.
		scroller.ForceScrollTo(1);
		Assert.Equal(1, scroller.CurrentDeathMatch.Config.ArenaId);
		Assert.True(scroller.CurrentDeathMatch.transform.Find("LockImage").gameObject.activeSelf);
		Assert.False(menu.Button("Buy").gameObject.activeSelf);
		Assert.False(menu.Button("AdsPass").gameObject.activeSelf);
	}

	[Fact]
	public void BuyOpensTheStoreOverTheLobbyWithTheMissingGoldAndItsCloseButtonLeavesTheLobby()
	{
		var menu = ArenaWindow(5);
		var lobby = menu.ActiveWindow;

		EngineHost.Click(menu.Button("Buy"));
		EngineHost.RunFrame();
		Assert.NotNull(InAppsManager.Instance);
		// The missing gold is the 10-gold bet minus the 5 gold held.
		Assert.Equal(5, InAppsManager.difficitGold);
		Assert.Equal(lobby, menu.ActiveWindow);

		EngineHost.Click(InAppsManager.Instance.transform.Find("Close").gameObject);
		EngineHost.RunFrame();
		Assert.Null(InAppsManager.Instance);
		Assert.Equal(lobby, menu.ActiveWindow);
	}

	[Fact]
	public void WithoutGoldTheFirstArenaStartsForAnAdWithoutBetOrBoosters()
	{
		var menu = ArenaWindow(0);

		EngineHost.Click(menu.Button("AdsPass"));
		// AdsPass is expected to load Arena1 within 10 frames with no gold taken.
		EngineHost.RunUntil(() => Arena != null, 10);

		Assert.Equal("Arena1", Arena.Root.name);
		Assert.Equal(0, GameData.GetGameData().CurrentGold);
	}

	[Fact]
	public void ALostDeathmatchCostsTheArenasGlory()
	{
		// Strength and health 1 make the player lose.
		PlayerStats(1, 1);
		Glory = 3;
		StartArenaFight();

		Assert.True(Fight());

		Assert.False(Result.IsPlayerAlive);
		// Glory falls from 3 to 1 on the loss, and the bet is still kept: 100 − 10 = 90.
		Assert.Equal(1, Glory);
		Assert.Equal(90, GameData.GetGameData().CurrentGold);
		Assert.NotNull(Panel("DeadPanel"));
	}

	[Fact]
	public void AnArenasDifficultyRisesAfterAWinningStreakAndFallsAfterALosingOne()
	{
		DMSettings.ChosenArenaIndex = 2;
		// The test uses arena index 2. Three wins give difficulty 1, three more keep it at 1, and
		// a seventh win raises it to 2. Three losses then bring it back to 1. Arena 0, never
		// played here, still reports 0.
		for (var i = 0; i < 3; i++)
			DMSettings.OnVictory();
		Assert.Equal(1, DMSettings.GetDifficult());
		for (var i = 0; i < 3; i++)
			DMSettings.OnVictory();
		Assert.Equal(1, DMSettings.GetDifficult());
		DMSettings.OnVictory();
		Assert.Equal(2, DMSettings.GetDifficult());

		for (var i = 0; i < 3; i++)
			DMSettings.OnFail();
		Assert.Equal(1, DMSettings.GetDifficult());
		DMSettings.ChosenArenaIndex = 0;
		Assert.Equal(0, DMSettings.GetDifficult());
	}
}
