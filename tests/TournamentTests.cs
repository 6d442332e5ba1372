/*
 * Exercises the tournament and arena-season flows from the main menu: the card list, the lobby
 * with its stats, bonus cards and tickets, the leaderboard, and the payouts made when a period
 * ends. The helpers chain: Lobby opens a card from the list that TournamentList opens from the
 * menu. Each waits a couple of frames after a click, so the new window is active before it is
 * read. SignedIn instead goes through the loading scene against PlayFabStandIn title data, which
 * the payout tests use because rewards are settled at sign-in.
 */
using System.Linq;
using BattleGenerator;
using Game.Framework.Systems;
using GladiatorMainMenu;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Data.Profiles.Items;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TournamentTests : BattleTest
{
	private static string DialogTitle()
	{
		return GameObject.Find(MessagesManager.DialogName).transform.Find("Title").GetComponent<Text>().text;
	}

	private static SelectTournamentCard[] Cards(MainMenuScene menu)
	{
		return menu.ActiveWindow.GetComponentsInChildren<SelectTournamentCard>();
	}

	private static MainMenuScene TournamentList()
	{
		var menu = Menu();
		EngineHost.Click(menu.Button("TournamentButton"));
		EngineHost.RunFrames(2);
		return menu;
	}

	private static MainMenuScene Lobby(int card = 0)
	{
		var menu = TournamentList();
		EngineHost.Click(ArenaScene.Button(Cards(menu)[card], "Open"));
		EngineHost.RunFrames(2);
		return menu;
	}

	private static Text Label(MainMenuScene menu, string name)
	{
		return MainMenuScene.FindIn<Text>(menu.ActiveWindow, name);
	}

	// The player signed in to the server, with the server's schedule, in the main menu.
	private static MainMenuScene SignedIn()
	{
		// Every schedule entry is written as title data before the loading scene is built, so the
		// client reads this schedule when it signs in.
		foreach (var entry in Schedule())
			PlayFabStandIn.SetTitleData(entry.Key, entry.Value);
		PlayerPrefs.SetInt("GdprState", (int)GdprState.Accepted);
		FirstOpenGoldPanel.Shows = 1;
		LoadingScene.Build();
		// Waits for both the menu scene and the loaded player data; the Assert fails the test if
		// the limit is reached first.
		Assert.True(EngineHost.RunUntil(() => Scenes.Menu != null && PlayerDataManager.IsDataLoaded, 300));
		return Scenes.Menu;
	}

	[Fact]
	public void ACardPerTournamentOpensTheLobbyOrSaysWhichItemIsMissing()
	{
		OpenTournaments();
		PlayerDataManager.GetCurrentTournamentUser(PlayerDataManager.GetAllAvailableTournamentModels()[1]).CountPoint = 12;
		var menu = TournamentList();

		// Only model 1 was given 12 points, so the labels read 0, 12, 0, which also shows that the
		// cards follow the order of GetAllAvailableTournamentModels.
		Assert.Equal(new[] { "0", "12", "0" }, Cards(menu).Select(c => MainMenuScene.FindIn<Text>(c, "Points").text));
		// Card 2's tournament needs an item the player lacks, so Open shows the refusal dialog;
		// card 1 then opens its lobby and makes 4001 the current tournament.
		EngineHost.Click(ArenaScene.Button(Cards(menu)[2], "Open"));
		Assert.Equal("You need this item", DialogTitle());

		EngineHost.Click(ArenaScene.Button(Cards(menu)[1], "Open"));
		EngineHost.RunFrame();
		Assert.Equal("BattleRoyaleWindow(Clone)", menu.ActiveWindow.name);
		Assert.Equal(4001, PlayerDataManager.GetProfileTournament().Id);
	}

	[Fact]
	public void AClosedTournamentSaysWhenItOpens()
	{
		// The schedule is loaded with the equipment tournament starting later, so card 2 is closed
		// and Open leaves the selection window active.
		PeldaTia.Framework.Systems.EventsSchedule.Load(Schedule(equipmentStartsIn: 5));
		var menu = TournamentList();

		EngineHost.Click(ArenaScene.Button(Cards(menu)[2], "Open"));

		Assert.Equal("No tournament now", DialogTitle());
		Assert.Equal("SelectTournamentWindow(Clone)", menu.ActiveWindow.name);
	}

	[Fact]
	public void TheLobbyShowsBoostedStatsAndItsFightSpendsATicketForABattleRoyale()
	{
		OpenTournaments();
		PlayerDataManager.AddBooster(EntityProfilesDb.GetProfile(2014) as BoosterProfile, RewardSource.Battle);
		PlayerDataManager.GetCurrentTournamentUser().CountPoint = 4;
		var menu = Lobby();
		Assert.Equal("15", Label(menu, "strengthText").text);
		// With 4 points held, the next bonus comes at 6, hence 2 more.
		Assert.Equal("2 more points to the next bonus", Label(menu, "bonusDounCountText").text);

		EngineHost.Click(menu.Button("ToBattle"));
		EngineHost.RunUntil(() => Arena != null, 10);
		EngineHost.RunFrame();

		Assert.Equal("Arena4", Arena.Root.name);
		Assert.Equal(BattleStartParamsType.BattleRoyal, StaticBattleGenerator.CurrentBattleParams.Type);
		Assert.Equal(6, (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors.Length);
		// The fight is a battle royale in Arena4 with six warriors, and the energy reads 4 once
		// its ticket is spent.
		Assert.Equal(4, PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy);
	}

	[Fact]
	public void OwedBonusCardsComeFirstTheFirstFreeThenForGold()
	{
		OpenTournaments();
		PlayerDataManager.GetCurrentTournamentUser().CountTakeBonusPack = 1;
		GameData.GetGameData().CurrentGold = 1000;
		var menu = Lobby();
		Assert.Equal("BonusPanel(Clone)", menu.ActiveWindow.name);

		// Take selects a card in the panel's Cards row, confirms it and lets one frame pass so the
		// next state is shown.
		void Take(int card)
		{
			EngineHost.Click(menu.ActiveWindow.Find("Cards").GetChild(card).gameObject);
			EngineHost.Click(menu.Button("Take"));
			EngineHost.RunFrame();
		}
		Take(0);
		// One owed bonus pack made this first card free: the count drops to 0 and the gold stays
		// at 1000.
		Assert.Equal(0, PlayerDataManager.GetCurrentTournamentUser().CountTakeBonusPack);
		Assert.Equal(1000, GameData.GetGameData().CurrentGold);
		// At 1000 gold the first paid card is not bought and difficitGold records a shortfall of
		// 1000, so that card costs 2000.
		Take(0);
		Assert.Equal(1000, InAppsManager.difficitGold);
		GameData.GetGameData().CurrentGold = 7000;
		Take(0);
		Take(0);
		// From 7000 the two paid cards leave 1000, so together they cost 6000; with the free card
		// the player holds three bonuses, and the panel has closed.
		Assert.Equal(1000, GameData.GetGameData().CurrentGold);
		Assert.Equal(3, PlayerDataManager.GetCurrentTournamentUser().BonusIds.Count);
		Assert.NotEqual("BonusPanel(Clone)", menu.ActiveWindow.name);
	}

	[Fact]
	public void HeldBonusesShowWithTheirEffectOnTheStats()
	{
		OpenTournaments();
		var user = PlayerDataManager.GetCurrentTournamentUser();
		// A health buff is added directly to the tournament user, so the Bonuses window has
		// exactly one buff to list.
		user.AddTournamentBonus(PlayerDataManager.GetProfileTournament().TournamentSettingsModel.TournamentBonusesProfiles
			.First(b => b.TournamentBonusModel.TargetType == TargetType.Buff && b.TournamentBonusModel.StatType == StatType.Health));
		var menu = Lobby();

		EngineHost.Click(menu.Button("Bonuses"));
		EngineHost.RunFrame();

		Assert.Single(menu.ActiveWindow.Find("Buffs").GetComponentsInChildren<BonusElementView>());
		var amount = (int)user.GetBonusAmount(TargetType.Buff, StatType.Health);
		var health = menu.ActiveWindow.GetComponentsInChildren<BonusStatChangeView>().Single(v => v.TargetType == TargetType.Buff && v.StatType == StatType.Health);
		// The health line shows the base plus the bonus, with the bonus in brackets; a base of 10
		// with a bonus of 2 would read 12(+2).
		Assert.Equal($"{user.CharacterProfile.CharacterModel.Health + amount}(+{amount})", health.AmountText.text);
	}

	[Fact]
	public void WithoutTicketsTheFightOffersThemForGoldOrAnAd()
	{
		OpenTournaments();
		PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy = 0;
		GameData.GetGameData().CurrentGold = 600;
		var menu = Lobby();
		EngineHost.Click(menu.Button("ToBattle"));
		EngineHost.RunFrame();
		var tickets = menu.ActiveWindow.Find("MoreTickets");
		Assert.True(tickets.gameObject.activeSelf);

		// Together the two buttons add two tickets and take 500 of the 600 gold, leaving 100.
		EngineHost.Click(ArenaScene.Button(tickets, "BuyTicket"));
		EngineHost.Click(ArenaScene.Button(tickets, "TicketForAd"));
		EngineHost.RunFrames(2);
		Assert.Equal(2, PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy);
		Assert.Equal(100, GameData.GetGameData().CurrentGold);

		// With 100 gold left, BuyTicket is hidden, and BuyGold opens the in-app store with a
		// shortfall of 400.
		Assert.False(ArenaScene.Button(tickets, "BuyTicket").gameObject.activeSelf);
		EngineHost.Click(ArenaScene.Button(tickets, "BuyGold"));
		Assert.Equal(400, InAppsManager.difficitGold);
		Assert.NotNull(GameObject.Find("InAppStoreWindow(Clone)"));
	}

	[Fact]
	public void TheRatingShowsTheTopRowsThePlayersOwnAndTheRewardsByPlace()
	{
		var board = "TournamentDaily";
		// The rivals score 10, 20 and 30 and the player 15 after signing in, so the board reads
		// Rival2, Rival1, the player, Rival0, and the player's own row shows place 3.
		for (var i = 0; i < 3; i++)
			PlayFabStandIn.SetStatistic(PlayFabStandIn.CreateAccount("rival-" + i, "Rival" + i), board, 10 * (i + 1));
		var menu = SignedIn();
		PlayFabStandIn.SetStatistic(Me, board, 15);
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("TournamentButton"));
		EngineHost.RunFrames(2);
		EngineHost.Click(ArenaScene.Button(Cards(menu)[0], "Open"));
		EngineHost.RunFrames(2);

		EngineHost.Click(menu.Button("Rating"));
		EngineHost.RunFrames(3);

		var rows = menu.ActiveWindow.Find("Leaderboard/Rows").GetComponentsInChildren<TournamentRatingElement>();
		Assert.Equal(new[] { "Rival2", "Rival1", PlayFabStandIn.GetDisplayName(Me), "Rival0" }, rows.Select(r => MainMenuScene.FindIn<Text>(r, "Name").text));
		Assert.Equal("3", MainMenuScene.FindIn<Text>(menu.ActiveWindow.Find("Leaderboard/OwnRow"), "Place").text);

		EngineHost.Click(menu.Button("ToRewards"));
		// The reward list gives places 1 to 3 a row each, and the fourth row covers places 4 to
		// 10.
		Assert.Equal(new[] { "1", "2", "3" }, menu.ActiveWindow.GetComponentsInChildren<TournamentRewardElement>().Take(3).Select(r => MainMenuScene.FindIn<Text>(r, "OnePlaceText").text));
		Assert.Equal("4 - 10", MainMenuScene.FindIn<Text>(menu.ActiveWindow.GetComponentsInChildren<TournamentRewardElement>()[3], "PlacesText").text);
	}

	[Fact]
	public void AFinishedTournamentPaysItsRewardByPlaceAtTheNextSignIn()
	{
		var board = "TournamentDaily";
		for (var v = 0; v < 3; v++)
			PlayFabStandIn.ResetStatistic(board);
		var me = PlayFabStandIn.CreateAccount(SystemInfo.deviceUniqueIdentifier);
		PlayFabStandIn.SetStatistic(me, board, 12);
		PlayFabStandIn.SetStatistic(PlayFabStandIn.CreateAccount("rival"), board, 20);
		// The board is reset after the scores are set, so the finished period holds the player's
		// 12 behind the rival's 20, which the reward window reports as place 2.
		PlayFabStandIn.ResetStatistic(board);
		// A progress entry for the finished tournament is stored before sign-in; sign-in pays it
		// by place, 3000 gold for place 2, and removes the entry.
		PlayerDataManager.GetCurrentAccount().TournamentProgresses.Add(new TournamentProgress { TournamentId = 4000, IndexTournament = 7, CountPoint = 12, LeaderBoardIndex = 3 });
		PlayerDataManager.SaveProgress();

		SignedIn();
		EngineHost.RunSeconds(3f);

		var window = Object.FindObjectOfType<TournamentRewardWindow>();
		Assert.Equal("2", MainMenuScene.FindIn<Text>(window, "Place").text);
		Assert.Equal(3000, GameData.GetGameData().CurrentGold);
		Assert.DoesNotContain(PlayerDataManager.GetCurrentAccount().TournamentProgresses, p => p.IndexTournament == 7);
	}

	[Fact]
	public void PointsInARunningTournamentStayWhileAnotherIsChosenAndArePaidOnceItsPeriodEnds()
	{
		for (var v = 0; v < 3; v++)
			PlayFabStandIn.ResetStatistic("TournamentDaily");
		var menu = SignedIn();
		EngineHost.RunUntil(() => PeldaTia.Framework.Systems.EventsSchedule.Tournaments.Count > 0);
		var daily = PlayerDataManager.GetAllAvailableTournamentModels()[0];
		// The daily tournament gets a point before another card is chosen, to show that switching
		// tournaments does not wipe it.
		PlayerDataManager.GetCurrentTournamentUser(daily).CountPoint = 1;
		PlayerDataManager.SaveProgress();
		EngineHost.Click(menu.Button("TournamentButton"));
		EngineHost.RunFrames(2);
		EngineHost.Click(ArenaScene.Button(Cards(menu)[1], "Open"));
		EngineHost.RunSeconds(3f);

		Assert.Equal(4001, PlayerDataManager.GetProfileTournament().Id);
		Assert.Equal(1, PlayerDataManager.GetCurrentTournamentUser(daily).CountPoint);
		Assert.Equal(0, GameData.GetGameData().CurrentGold);
		Restart();
		Scenes.Load();
		SignedIn();
		EngineHost.RunSeconds(3f);
		daily = PlayerDataManager.GetAllAvailableTournamentModels()[0];
		Assert.Equal(1, PlayerDataManager.GetCurrentTournamentUser(daily).CountPoint);

		// Moving the daily end time a minute into the past ends its period; the 5000 gold is paid
		// once, and a further wait pays nothing more.
		daily.EndTime = System.DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeSeconds();
		EngineHost.RunSeconds(3f);
		Assert.Equal(5000, GameData.GetGameData().CurrentGold);
		EngineHost.RunSeconds(3f);
		Assert.Equal(5000, GameData.GetGameData().CurrentGold);
	}

	[Fact]
	public void AFinishedArenaSeasonPaysAtSignInAndTheRunningOneKeepsItsGlory()
	{
		var board = "ArenaGloryLeaderboard";
		PlayFabStandIn.ResetStatistic(board);
		var me = PlayFabStandIn.CreateAccount(SystemInfo.deviceUniqueIdentifier);
		PlayFabStandIn.SetStatistic(me, board, 30);
		PlayFabStandIn.ResetStatistic(board);
		var seasons = PlayerDataManager.GetCurrentAccount().ArenaProgressProperties;
		// Season 1 has ended with 30 points, and season 2 is the running one with 10.
		seasons.Add(new ArenaProgressProperty { ArenaId = 4500, IndexArena = 1, CountPoint = 30, LeaderBoardIndex = 1 });
		seasons.Add(new ArenaProgressProperty { ArenaId = 4500, IndexArena = 2, CountPoint = 10, LeaderBoardIndex = 2 });
		PlayerDataManager.SaveProgress();
		// An empty tournament list means no tournament is scheduled, which leaves the arena season
		// as the payout under test.
		PlayFabStandIn.SetTitleData(PeldaTia.Framework.Systems.EventsSchedule.TournamentsKey, "{\"Tournaments\":[]}");

		PlayerPrefs.SetInt("GdprState", (int)GdprState.Accepted);
		PlayFabStandIn.SetTitleData(PeldaTia.Framework.Systems.EventsSchedule.ArenaKey, Schedule()[PeldaTia.Framework.Systems.EventsSchedule.ArenaKey]);
		FirstOpenGoldPanel.Shows = 1;
		LoadingScene.Build();
		EngineHost.RunUntil(() => PlayerDataManager.IsDataLoaded, 300);
		EngineHost.RunSeconds(3f);

		// The finished season pays 2500 gold, while Glory equals the running season's 10 points.
		Assert.Equal(2500, GameData.GetGameData().CurrentGold);
		Assert.Equal(10, Glory);
	}
}
