// The start: plays the engine's part for the game's first scene. It builds the loading scene's
// objects, runs frames until the game moves on to the main menu, builds each scene's objects when
// it loads, clicks the profile button and prints what the player sees, then fights the first story
// fight, playing the player's part, and prints how it ended.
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
		Scenes.Load();
		var loading = LoadingScene.Build();
		EngineHost.RunUntil(() => Scenes.Menu != null || loading.DialogShown);
		if (Scenes.Menu == null)
		{
			Console.WriteLine("GDPR: the consent dialog shows; accepting it.");
			EngineHost.Click(loading.Accept);
			EngineHost.RunUntil(() => Scenes.Menu != null);
		}
		var menu = Scenes.Menu;
		EngineHost.RunSeconds(3f);
		Console.WriteLine("Opening window: " + menu.Title.text);
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();

		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunSeconds(1f);

		Console.WriteLine("Window: " + menu.Title.text);
		Console.WriteLine("Gold: " + menu.Gold.text);
		Console.WriteLine("Glory: " + menu.Glory.text);
		Console.WriteLine("Name: " + MainMenuScene.FindIn<UnityEngine.UI.Text>(menu.ActiveWindow, "DisplayName").text);
		Console.WriteLine("Quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);

		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("FightButton"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("GoToFight"));
		BattleResult result = null;
		StaticBattleGenerator.OnFinish += r => result = r;
		EngineHost.RunUntil(() =>
		{
			if (Scenes.Arena != null)
				Scenes.Arena.Steer();
			return result != null;
		}, 30 * 300);
		Console.WriteLine("Story fight in " + SceneManager.GetActiveScene().name + ": " + (result.IsPlayerAlive ? "won" : "lost") + ", " + result.KillingCount + " of " + result.StartParams.EnemiesCount + " enemies down");
		Console.WriteLine("Gold: " + GameData.GetGameData().CurrentGold + ", next story fight: " + (PlayerDataManager.GetCurrentProgressStory() + 1));
	}
}
