// The start: plays the engine's part for the game's first scene. It builds the loading scene's
// objects, runs frames until the game moves on to the main menu, builds the main menu's objects
// when it loads, clicks the profile button and prints what the player sees.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		// The country lookup's web request goes to this machine, where nothing answers.
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9");
		MainMenuScene menu = null;
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == MainMenuScene.Name)
				menu = MainMenuScene.Build();
		};
		var loading = LoadingScene.Build();
		EngineHost.RunUntil(() => menu != null || loading.DialogShown);
		if (menu == null)
		{
			Console.WriteLine("GDPR: the consent dialog shows; accepting it.");
			EngineHost.Click(loading.Accept);
			EngineHost.RunUntil(() => menu != null);
		}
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
	}
}
