/*
 * Turns the catalogue's definitions into model objects. Weapons picks a list by weapon type,
 * GetWeapon and GetCloth build a new Weapon or ClothArmor whose Appearance is its list index, and
 * NpcDefinition.GetHuman builds a fighter and dresses it through those getters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DZ_RPG_Engine
{
	/// <summary>
	/// The catalogue of weapons, armour and NPC fighters (Resources/RPGObjectsAsset). Every Get
	/// makes a new object, so each purchase or fighter is its own.
	/// </summary>
	public class RPGObjectsAsset : ScriptableObject
	{
		private static RPGObjectsAsset _instance;

		public List<WeaponDefinition> Blades = new List<WeaponDefinition>();
		public List<WeaponDefinition> Axes = new List<WeaponDefinition>();
		public List<WeaponDefinition> Shields = new List<WeaponDefinition>();
		public List<ClothDefinition> Cloths = new List<ClothDefinition>();
		public List<NpcDefinition> Npcs = new List<NpcDefinition>();

		public static RPGObjectsAsset Instance
		{
			get
			{
				// Loaded from Resources on first use and cached after that.
				if (_instance == null)
					_instance = Resources.Load<RPGObjectsAsset>("RPGObjectsAsset");
				return _instance;
			}
		}

		private List<WeaponDefinition> Weapons(WeaponType type)
		{
			// WeaponType's alias names share values, so Blade and OneHandSword also reach Blades
			// and Axe reaches Axes; every other value, Shield included, falls to Shields.
			switch (type)
			{
				case WeaponType.OneHanded:
					return Blades;
				case WeaponType.TwoHanded:
					return Axes;
				default:
					return Shields;
			}
		}

		public int GetWeaponsCount(WeaponType type)
		{
			return Weapons(type).Count;
		}

		public RPGGameObject GetWeapon(int index, WeaponType type)
		{
			// The index doubles as the weapon's Appearance; an index outside the list throws.
			var definition = Weapons(type)[index];
			return new Weapon(type, index, definition.Length, definition.Mass);
		}

		public RPGGameObject GetCloth(int index)
		{
			return new ClothArmor(index, Cloths[index].ArmorPower);
		}
	}

	[Serializable]
	public class WeaponDefinition
	{
		public float Length;
		public float Mass;
	}

	[Serializable]
	public class ClothDefinition
	{
		public float ArmorPower;
	}

	/// <summary>
	/// An NPC fighter: its parameters and what it carries (indexes into the catalogue, -1 for none).
	/// </summary>
	[Serializable]
	public class NpcDefinition
	{
		public string Name;
		public int Level = 1;
		public float MaxSterngth = 10f;
		public float MaxHealth = 10f;
		public float MaxEndurence = 10f;
		public float MaxPassiveBlock;
		public int AILevelMask = (int)AIType.Stupid;
		public WeaponType WeaponType;
		public int Weapon = -1;
		public int Shield = -1;
		public int Cloth = -1;

		public HumanCharacter GetHuman(int fractionMask)
		{
			// MaxHealth is the base parameter, so every maximum and both current values start at
			// it; the initializer then resets the others, and CurrentEndurence must follow, else
			// MaxHealth 30 with MaxEndurence 12 would start endurance at 30.
			var human = new HumanCharacter(Vector3.zero, Quaternion.identity, Level, MaxHealth)
			{
				Name = Name,
				MaxSterngth = MaxSterngth,
				MaxEndurence = MaxEndurence,
				CurrentEndurence = MaxEndurence,
				MaxPassiveBlock = MaxPassiveBlock,
				AILevelMask = AILevelMask,
				FractionMask = fractionMask
			};
			var asset = RPGObjectsAsset.Instance;
			// Two-handed weapons sit in BodyLeft, not RightHand; a refused TryCarryObject is
			// ignored, so the object is simply left off.
			if (Weapon >= 0)
				human.ClosedOnHuman.TryCarryObject(WeaponType == WeaponType.TwoHanded ? CarringType.BodyLeft : CarringType.RightHand, asset.GetWeapon(Weapon, WeaponType));
			if (Shield >= 0)
				human.ClosedOnHuman.TryCarryObject(CarringType.Shield, asset.GetWeapon(Shield, WeaponType.Shield));
			if (Cloth >= 0)
				human.ClosedOnHuman.TryCarryObject(CarringType.BodyArmor, asset.GetCloth(Cloth));
			return human;
		}
	}
}
