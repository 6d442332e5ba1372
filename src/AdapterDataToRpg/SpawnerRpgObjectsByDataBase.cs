using DZ_RPG_Engine;
using PeldaTia.Framework.Data.Profiles.Items;

namespace AdapterDataToRpg
{
	/// <summary>
	/// Makes RPG fighters from the character profiles of the game's data.
	/// </summary>
	public static class SpawnerRpgObjectsByDataBase
	{
		/// <summary>
		/// A fighter with the profile's parameters, carrying the profile's weapon, shield and
		/// armour; controlled by the player when isPlayer.
		/// </summary>
		public static HumanCharacter GetHumanCharacter(CharacterProfile profile, bool isPlayer)
		{
			var model = profile.CharacterModel;
			var human = new NpcDefinition
			{
				Name = profile.Name,
				MaxSterngth = model.Strength,
				MaxHealth = model.Health,
				MaxEndurence = model.Endurance,
				MaxPassiveBlock = model.PassiveSavingChance,
				WeaponType = model.WeaponType,
				Weapon = model.Weapon,
				Shield = model.Shield,
				Cloth = model.Cloth
			}.GetHuman(0);
			human.ControlledByPlayer = isPlayer;
			return human;
		}
	}
}
