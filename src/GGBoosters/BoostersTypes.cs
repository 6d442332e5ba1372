namespace GGBoosters
{
	/// <summary>
	/// The boosters bought before a fight: stronger attack, stronger block.
	/// </summary>
	public enum BoostersTypes
	{
		attack,
		block
	}
}
