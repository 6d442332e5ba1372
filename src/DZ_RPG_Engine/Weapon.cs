using System;

namespace DZ_RPG_Engine
{
	/// <summary>
	/// A weapon or a shield. Length and Mass set its attack power and speed; a shield blocks by its
	/// mass.
	/// </summary>
	[Serializable]
	public class Weapon : RPGGameObject
	{
		public Weapon(WeaponType type, int appearance, float length, float mass)
		{
			Weapon_Type = type;
			Appearance = appearance;
			Length = length;
			Mass = mass;
		}

		public WeaponType Weapon_Type { get; set; }
		public float Length { get; set; }
		public float Mass { get; set; }
	}
}
