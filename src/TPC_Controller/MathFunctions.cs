using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// The combat formulas: a weapon's power grows with its length and mass and the fighter's
	/// strength; its swing takes longer the heavier it is and less long the stronger the fighter.
	/// </summary>
	public static class MathFunctions
	{
		public const float MinAttackDuration = 0.3f;
		public const float MaxAttackDuration = 2f;

		public static float WeaponAttackPower(float length, float mass)
		{
			return length * mass;
		}

		public static float AttackPowerMultiplier(float strength)
		{
			return 1f + strength / 20f;
		}

		public static float WeaponAttackDuration(float mass)
		{
			return MinAttackDuration + 0.15f * mass;
		}

		public static float AttackSpeedMultiplier(float strength)
		{
			return 1f + strength / 40f;
		}

		public static float WeaponAttackDurationClamper(float duration)
		{
			return Mathf.Clamp(duration, MinAttackDuration, MaxAttackDuration);
		}
	}
}
