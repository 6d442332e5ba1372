namespace GladiatorMainMenu
{
	/// <summary>
	/// A window that has a say when the player goes back: false keeps it open.
	/// </summary>
	public interface IBackHandler
	{
		bool Back();
	}
}
