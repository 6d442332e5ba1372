// Host side: the game's first scene, as the engine would load it.
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene
{
	public GameObject Root;

	public static LoadingScene Build()
	{
		var scene = new LoadingScene { Root = Ui.Node("Loading") };
		scene.Root.SetActive(false);
		scene.Root.AddComponent<QualityAutoSetter>();
		scene.Root.AddComponent<GeoCountry>();
		scene.Root.SetActive(true);
		// Until the game's own start is in, the host moves on to the main menu.
		SceneManager.LoadScene(MainMenuScene.Name);
		return scene;
	}
}
