/*
 * Pairs each kind of game data model with a profile asset type. The model then gets an Id, name
 * and description keys and sprites from EntityProfileInGame, and it can be found through
 * EntityProfilesDb. Each model field starts as a new instance, so a freshly created profile never
 * holds a null model.
 */
using PeldaTia.Framework.Data.Models.Items;

namespace PeldaTia.Framework.Data.Profiles.Items
{
	/// <summary>
	/// The profile of a shop item; ItemIndex is its index in ItemManagerAsset.AllItems.
	/// </summary>
	public class ItemProfileBase : EntityProfileInGame
	{
		public int ItemIndex;
	}

	public class RewardProfile : EntityProfileInGame
	{
		public RewardModel RewardModel = new RewardModel();
	}

	public class BoosterProfile : EntityProfileInGame
	{
		public BoosterModel BoosterModel = new BoosterModel();
	}

	public class CurrencyProfile : EntityProfileInGame
	{
		/// <summary>
		/// Names the account or GameData balance this profile stands for. The Currency enum gives
		/// SilverFight and GoldFight a second name each, and both names compare equal.
		/// </summary>
		public Currency Currency;
	}

	public class SkinProfile : EntityProfileInGame
	{
		public ReskinShopModel ReskinShopModel = new ReskinShopModel();
	}

	public class StoryProfile : EntityProfileInGame
	{
		public StoryModel StoryModel = new StoryModel();
	}

	public class StoryLeagueProfile : EntityProfileInGame
	{
		public StoryLeagueModel StoryLeagueModel = new StoryLeagueModel();
	}

	public class StoryFightProfile : EntityProfileInGame
	{
		public StoryFightModel StoryFightModel = new StoryFightModel();
	}

	public class TournamentSettingsProfile : EntityProfileInGame
	{
		public TournamentSettingsModel TournamentSettingsModel = new TournamentSettingsModel();
	}

	public class ArenaSettingsProfile : EntityProfileInGame
	{
		public ArenaSettingsModel ArenaSettingsModel = new ArenaSettingsModel();
	}

	public class TournamentBonusProfile : EntityProfileInGame
	{
		public TournamentBonusModel TournamentBonusModel = new TournamentBonusModel();
	}

	public class CharacterProfile : EntityProfileInGame
	{
		public CharacterModel CharacterModel = new CharacterModel();
	}
}
