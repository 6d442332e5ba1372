namespace PeldaTia.Game
{
	/// <summary>
	/// Which fight a booster button sells for.
	/// </summary>
	public enum BoosterButtonType
	{
		Arena,
		Tournament
	}
}
