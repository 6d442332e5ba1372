namespace GladiatorMainMenu
{
	/// <summary>
	/// The special offers a window can show: the starter packs and the special packs.
	/// </summary>
	public enum SpecialRewardType
	{
		StarterPackLow,
		StarterPackMedium,
		ChampionOfNeapol,
		ChampionOfRome,
		GreatGladiatorOfEmperor
	}
}
