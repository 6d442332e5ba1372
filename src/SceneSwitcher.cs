/// <summary>
/// Switches between the game's scenes. GdprReady is set once the player's consent is settled.
/// </summary>
public static class SceneSwitcher
{
	public static bool GdprReady { get; set; }

	public static void SwitchScene(Scene scene)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene.ToString());
	}
}
