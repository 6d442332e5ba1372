using System;

namespace DZ_RPG_Engine
{
	/// <summary>
	/// The callers name each kind in more than one way (shop, tutorial and dressing-room code); the
	/// names of one kind stand for the same value.
	/// </summary>
	public enum WeaponType
	{
		OneHanded = 0,
		Blade = 0,
		OneHandSword = 0,
		TwoHanded = 1,
		Axe = 1,
		Shield = 2,
		TypeShield = 2,
		NoHuman_Right = 2
	}

	/// <summary>
	/// Where a carried object sits; the names of one slot stand for the same value.
	/// </summary>
	public enum CarringType
	{
		RightHand = 0,
		WeaponInHand = 0,
		BodyRight = 0,
		BodyLeft = 1,
		Shield = 2,
		BodyBack = 2,
		BodyArmor = 3
	}

	/// <summary>
	/// Fighters with the same fraction mask are allies; any other mask is hostile.
	/// </summary>
	public enum FractionMask
	{
		Player = 1,
		Enemy = 2
	}

	[Flags]
	public enum AIType
	{
		Stupid = 1,
		Clever = 2
	}

	public static class RPGConsts
	{
		public enum FractionMasks
		{
			Player = FractionMask.Player,
			Enemy = FractionMask.Enemy
		}
	}
}
