namespace PeldaTia
{
	/// <summary>
	/// Gold is kept in GameData; the others in the account. The shop's tournament currencies are
	/// named two ways; the names of one currency stand for the same value.
	/// </summary>
	public enum Currency
	{
		Gold,
		Coin,
		Gem,
		Glory,
		Expirence,
		Percent,
		Diamond,
		Ether,
		SilverFight,
		Champion = SilverFight,
		GoldFight,
		KingChampion = GoldFight
	}

	/// <summary>
	/// The arena lobby names the fight boosters in its own way; the names of one booster stand for
	/// the same value.
	/// </summary>
	public enum BoosterType
	{
		Resistance,
		StrengthBooster = Resistance,
		Health,
		HealthBooster = Health,
		Energy,
		EnduranceBooster = Energy,
		Mana,
		LuckBooster = Mana,
		MoneyBooster = Mana,
		MaxHealth,
		MaxStrength,
		MaxEndurance,
		Armor,
		Damage,
		Deffence,
		AstrologyBooster,
		AstrologerDiscountTourTicketPrice,
		SecretMirror,
		TournamentDustClustersValue,
		TournamentStrengPlayer,
		TournamentHealthPlayer,
		TournamentEndurancePlayer,
		TournamentPassiveBlockPlayer,
		TournamentSpecialArena
	}

	public enum TournamentType
	{
		Daily,
		Weekly,
		Equippment
	}

	/// <summary>
	/// Tournament and arena place rewards are also named Season and Battle.
	/// </summary>
	public enum RewardSource
	{
		Tournament2,
		Season = Tournament2,
		Arena,
		Battle = Arena,
		League,
		Astrology,
		Quest
	}

	public enum StatType
	{
		Strength,
		Health,
		Endurance,
		PassiveSavingChance
	}

	/// <summary>
	/// Who a tournament bonus acts on: the player who holds it (a buff) or every rival (a debuff).
	/// </summary>
	public enum TargetType
	{
		SelfPlayer,
		Buff = SelfPlayer,
		Others,
		Debuff = Others
	}

	public enum ReskinType
	{
		Character,
		Cloth,
		Shield
	}

	/// <summary>
	/// The daily quest controller and the astrology calendar name the states two ways; the names of
	/// one state stand for the same value.
	/// </summary>
	public enum DailyQuestStatusType
	{
		None = 0,
		Nope = 0,
		InProgress = 1,
		Active = 1,
		Completed = 2,
		Rewarded = 3,
		WaitTime = 3,
		Unknown = 4,
		Fail = 4
	}

	public enum DailyQuestType
	{
		Nope,
		WinStory,
		WinArena,
		KillAllArena,
		FinishStory,
		FinishArena,
		FinishTournament,
		KillStory,
		KillArena,
		KillTournament,
		GetTournamentCard,
		GetTournamentPoints,
		GetArenaPoints
	}

	public enum UiManageableElementType
	{
		Undefined,
		TutorialLockedShopItem,
		TutorialQuestButton,
		ShopButton,
		AttackButton,
		BlockButton,
		KickButton,
		MoveJoystick
	}

	/// <summary>
	/// The main menu's windows, and the battle's controls (Arena). Undefined, NONE and Unknown all
	/// mean no window.
	/// </summary>
	public enum UiManageablePanelType
	{
		Undefined = 0,
		NONE = 0,
		Unknown = 0,
		Arena,
		MainMenu,
		SpecialInAppsWindow,
		StoryPanel,
		ProfileWindow,
		StoreWindow
	}

	public enum MessageBoxPositionType
	{
		bottom,
		top,
		custom
	}
}
