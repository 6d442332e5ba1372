// Host side: builds each scene's objects as the game loads the scene.
using UnityEngine.SceneManagement;

public static class Scenes
{
	public static MainMenuScene Menu;
	public static ArenaScene Arena;

	public static void Load()
	{
		Menu = null;
		Arena = null;
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == MainMenuScene.Name)
				Menu = MainMenuScene.Build();
			else if (ArenaScene.IsArena(scene.name))
				Arena = ArenaScene.Build(scene.name);
			else if (scene.name == ArenaScene.TutorialName)
				Arena = ArenaScene.BuildTutorial();
		};
	}
}
