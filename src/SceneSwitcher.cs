/// <summary>
/// Switches between the game's scenes. GdprReady is set once the player's consent is settled;
/// that is when the game leaves its first scene for the main menu.
/// </summary>
public static class SceneSwitcher
{
	private static bool _gdprReady;

	public static bool GdprReady
	{
		get { return _gdprReady; }
		set
		{
			var first = value && !_gdprReady;
			_gdprReady = value;
			if (first)
				SwitchScene(Scene.MainMenu);
		}
	}

	public static void SwitchScene(Scene scene)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene.ToString());
	}
}
