// The start: plays the engine's part for the game's first scene. It builds the loading scene's
// objects, runs frames until the game moves on to the main menu, and builds each scene's objects
// when it loads. Then it opens the arena, fights a deathmatch, playing the player's part, prints
// how it ended, goes back to the menu, clicks the profile button and prints what the player sees.
using System;
using BattleGenerator;
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		// The country lookup's web request goes to this machine, where nothing answers.
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9");
		// The server's content: an arena season open from an hour ago for a week.
		var now = DateTimeOffset.UtcNow;
		PlayFab.PlayFabStandIn.SetTitleData("Arena", "{\"ArenaId\":4500,\"ArenaIndex\":1,\"LeaderBoardIndex\":1,\"StartTime\":"
			+ now.AddHours(-1).ToUnixTimeSeconds() + ",\"EndTime\":" + now.AddDays(7).ToUnixTimeSeconds() + "}");
		Scenes.Load();
		var loading = LoadingScene.Build();
		EngineHost.RunUntil(() => Scenes.Menu != null || loading.DialogShown);
		if (Scenes.Menu == null)
		{
			Console.WriteLine("GDPR: the consent dialog shows; accepting it.");
			EngineHost.Click(loading.Accept);
			EngineHost.RunUntil(() => Scenes.Menu != null);
		}
		EngineHost.RunSeconds(3f);
		// The menu as it is now: signing in may load it again.
		var menu = Scenes.Menu;
		Console.WriteLine("Opening window: " + menu.Title.text);
		// The special offers open over the home window on the first run; back closes them.
		if (menu.ActiveWindow.name != "MainMenuWindow(Clone)")
		{
			EngineHost.Click(menu.MenuButton);
			EngineHost.RunFrame();
		}

		EngineHost.Click(menu.Button("ArenaButton"));
		EngineHost.RunFrame();
		Console.WriteLine("Window: " + menu.Title.text);
		// With gold for the bet the fight starts through the boosters window; without, for an ad.
		if (menu.Button("Start").gameObject.activeSelf)
		{
			EngineHost.Click(menu.Button("Start"));
			EngineHost.RunFrame();
			EngineHost.Click(menu.Button("GoToFight"));
		}
		else
			EngineHost.Click(menu.Button("AdsPass"));
		BattleResult result = null;
		StaticBattleGenerator.OnFinish += r => result = r;
		EngineHost.RunUntil(() =>
		{
			if (Scenes.Arena != null)
				Scenes.Arena.Steer();
			return result != null;
		}, 30 * 300);
		Console.WriteLine("Deathmatch in " + SceneManager.GetActiveScene().name + ": " + (result.IsPlayerAlive ? "won" : "lost") + ", " + result.KillingCount + " of " + result.StartParams.EnemiesCount + " enemies down");

		EngineHost.RunUntil(() => Scenes.Arena.Panel(result.IsPlayerAlive ? "VictoryPanel" : "DeadPanel") != null);
		EngineHost.Click(ArenaScene.Button(Scenes.Arena.Panel(result.IsPlayerAlive ? "VictoryPanel" : "DeadPanel"), "Menu"));
		EngineHost.RunUntil(() => Scenes.Menu != menu);
		menu = Scenes.Menu;
		EngineHost.RunSeconds(1f);
		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunSeconds(1f);

		Console.WriteLine("Window: " + menu.Title.text);
		Console.WriteLine("Gold: " + menu.Gold.text);
		Console.WriteLine("Glory: " + menu.Glory.text);
		Console.WriteLine("Name: " + MainMenuScene.FindIn<UnityEngine.UI.Text>(menu.ActiveWindow, "DisplayName").text);
		Console.WriteLine("Quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
	}
}
