namespace PeldaTia.Overseer
{
	/// <summary>
	/// The game's scenes; SceneSwitcher loads the scene of the same name.
	/// </summary>
	public enum Scene
	{
		MainMenu
	}
}
