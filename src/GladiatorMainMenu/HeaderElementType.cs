namespace GladiatorMainMenu
{
	/// <summary>
	/// The elements of the main menu's header that a window can show.
	/// </summary>
	public enum HeaderElementType
	{
		Gold,
		Glory,
		EnergyBar
	}
}
