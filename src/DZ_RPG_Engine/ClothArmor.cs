using System;

namespace DZ_RPG_Engine
{
	/// <summary>
	/// Armour. The callers read its one power value both as ArmorPower and as BlockPower.
	/// </summary>
	[Serializable]
	public class ClothArmor : RPGGameObject
	{
		public ClothArmor(int appearance, float blockPower)
		{
			Appearance = appearance;
			BlockPower = blockPower;
		}

		public float BlockPower { get; set; }

		public float ArmorPower
		{
			get { return BlockPower; }
			set { BlockPower = value; }
		}
	}
}
