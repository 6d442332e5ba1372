// Test helper for battles: the scenes build as the game loads them, the arena is open, and a
// battle is fought by steering the player's fighter as a player would.
using System;
using System.Collections.Generic;
using BattleGenerator;
using Game.Framework.Systems;
using PeldaTia.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

public abstract class BattleTest : GameTest
{
	protected BattleResult Result;

	protected BattleTest()
	{
		Scenes.Load();
		UnityEngine.Random.InitState(1);
		StaticBattleGenerator.OnFinish += r => Result = r;
		EventsSchedule.Load(new Dictionary<string, string> { { EventsSchedule.ArenaKey, Schedule()[EventsSchedule.ArenaKey] } });
	}

	private static long Hours(double hours)
	{
		return DateTimeOffset.UtcNow.AddHours(hours).ToUnixTimeSeconds();
	}

	// The server's schedule: the arena season and the three tournaments open, the last one (the
	// equipment tournament) only in the hours given.
	protected static Dictionary<string, string> Schedule(double equipmentStartsIn = -1)
	{
		return new Dictionary<string, string>
		{
			{ EventsSchedule.ArenaKey, "{\"ArenaId\":4500,\"ArenaIndex\":2,\"LeaderBoardIndex\":2,\"StartTime\":" + Hours(-1) + ",\"EndTime\":" + Hours(100) + "}" },
			{ EventsSchedule.TournamentsKey, "{\"Tournaments\":["
				+ "{\"TournamentId\":4000,\"TournamentIndex\":100,\"LeaderBoardIndex\":3,\"StartTime\":" + Hours(-1) + ",\"EndTime\":" + Hours(23) + "},"
				+ "{\"TournamentId\":4001,\"TournamentIndex\":20,\"LeaderBoardIndex\":1,\"StartTime\":" + Hours(-1) + ",\"EndTime\":" + Hours(100) + "},"
				+ "{\"TournamentId\":4002,\"TournamentIndex\":30,\"LeaderBoardIndex\":1,\"StartTime\":" + Hours(equipmentStartsIn) + ",\"EndTime\":" + Hours(100) + ",\"NextStartTime\":" + Hours(equipmentStartsIn) + "}]}" }
		};
	}

	protected static void OpenTournaments()
	{
		EventsSchedule.Load(Schedule());
	}

	protected static ArenaScene Arena
	{
		get { return Scenes.Arena; }
	}

	// The player's character fights as strong, or as weak, as given.
	protected static void PlayerStats(float strength, float health)
	{
		GameData.GetGameData().MainCharacter.MaxSterngth = strength;
		GameData.GetGameData().MainCharacter.MaxHealth = health;
	}

	// The arena window of the menu, open, with the gold given.
	protected static MainMenuScene ArenaWindow(int gold)
	{
		GameData.GetGameData().CurrentGold = gold;
		var menu = Menu();
		EngineHost.Click(menu.Button("ArenaButton"));
		EngineHost.RunFrame();
		return menu;
	}

	// A deathmatch in the first arena, started for its bet with 100 gold and no boosters.
	protected static void StartArenaFight()
	{
		var menu = ArenaWindow(100);
		EngineHost.Click(menu.Button("Start"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("GoToFight"));
	}

	// Fights until the battle ends; false if it does not within the time given.
	protected bool Fight(float seconds = 120f, float frameTime = 1f / 30f)
	{
		return EngineHost.RunUntil(() =>
		{
			if (Arena != null)
				Arena.Steer();
			return Result != null;
		}, (int)(seconds / frameTime), frameTime);
	}

	// Runs until the named panel shows at the end of the battle.
	protected static Transform Panel(string name)
	{
		EngineHost.RunUntil(() => Arena.Panel(name) != null, 300);
		EngineHost.RunFrame();
		return Arena.Panel(name);
	}

	protected static int Glory
	{
		get { return PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint; }
		set { PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint = value; }
	}

	// The next story fight, started from the home window's fight button through its boosters
	// window.
	protected static MainMenuScene StoryFight(int progress)
	{
		PlayerDataManager.GetCurrentAccount().StoryProgress = progress;
		GameData.GetGameData().TutorialProgress = 1;
		var menu = Menu();
		EngineHost.Click(menu.Button("FightButton"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("GoToFight"));
		EngineHost.RunUntil(() => Arena != null && Arena.Root != null && TPC_Controller.TPCStaticActionListner.TPCHuman != null, 100);
		return menu;
	}

	protected static Button Dialog(string button)
	{
		EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ReviveCharacterDialog>() != null, 300);
		return ArenaScene.Button(UnityEngine.Object.FindObjectOfType<ReviveCharacterDialog>(), button);
	}
}
