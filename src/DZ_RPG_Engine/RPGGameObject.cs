using System;
using UnityEngine;

namespace DZ_RPG_Engine
{
	/// <summary>
	/// A thing of the RPG model: a fighter, a weapon or a piece of armour. Appearance is the index of
	/// its look within its kind (the shop's SubType). Saved whole inside GameData.
	/// </summary>
	[Serializable]
	public abstract class RPGGameObject
	{
		public Vector3 Position { get; set; }
		public Quaternion Orientation { get; set; }
		public int Appearance { get; set; }

		// Not saved: GameData links carried objects back to their carrier after a load.
		[NonSerialized] private RPGGameObject _carredBy;

		public RPGGameObject CarredBy
		{
			get { return _carredBy; }
			set { _carredBy = value; }
		}

		/// <summary>
		/// A copy that nobody carries.
		/// </summary>
		public virtual RPGGameObject Clone()
		{
			var copy = (RPGGameObject)MemberwiseClone();
			copy._carredBy = null;
			return copy;
		}
	}
}
