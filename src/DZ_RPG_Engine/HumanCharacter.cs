using System;
using System.Collections.Generic;
using UnityEngine;

namespace DZ_RPG_Engine
{
	/// <summary>
	/// A fighter: the player's character or an NPC. The base parameter is the starting value of
	/// strength, health and endurance; the current values start full.
	/// </summary>
	[Serializable]
	public class HumanCharacter : RPGGameObject
	{
		public HumanCharacter(Vector3 position, Quaternion orientation, int level = 1, float baseParameter = 10f, float mass = 80f)
		{
			Position = position;
			Orientation = orientation;
			Level = level;
			Mass = mass;
			MaxSterngth = baseParameter;
			MaxHealth = baseParameter;
			MaxEndurence = baseParameter;
			CurrentHealth = MaxHealth;
			CurrentEndurence = MaxEndurence;
			ClosedOnHuman = new HumanClothes(this);
		}

		public int Level { get; set; }
		public float Mass { get; set; }
		public string Name { get; set; }
		public bool ControlledByPlayer { get; set; }
		public int FractionMask { get; set; }
		public int AILevelMask { get; set; }
		public float MaxSterngth { get; set; }
		public float MaxHealth { get; set; }
		public float MaxEndurence { get; set; }
		public float MaxPassiveBlock { get; set; }
		public float CurrentHealth { get; set; }
		public float CurrentEndurence { get; set; }
		public HumanClothes ClosedOnHuman { get; private set; }

		/// <summary>
		/// The copy carries copies of this fighter's objects.
		/// </summary>
		public override RPGGameObject Clone()
		{
			var copy = (HumanCharacter)base.Clone();
			copy.ClosedOnHuman = new HumanClothes(copy);
			foreach (var carred in ClosedOnHuman.AllCarringObjects)
				copy.ClosedOnHuman.TryCarryObject(carred.UsedClosingType, carred.CarredRPGGameObject.Clone());
			return copy;
		}
	}

	/// <summary>
	/// What a fighter carries, one object per slot.
	/// </summary>
	[Serializable]
	public class HumanClothes
	{
		private readonly HumanCharacter _owner;
		private readonly List<CarredObject> _carring = new List<CarredObject>();

		public HumanClothes(HumanCharacter owner)
		{
			_owner = owner;
		}

		public List<CarredObject> AllCarringObjects
		{
			get { return _carring; }
		}

		/// <summary>
		/// Puts the object in the slot; false when there is no object, the slot is taken or the
		/// object is already carried here.
		/// </summary>
		public bool TryCarryObject(CarringType type, RPGGameObject rpgObject)
		{
			if (rpgObject == null || _carring.Exists(c => c.UsedClosingType == type || c.CarredRPGGameObject == rpgObject))
				return false;
			_carring.Add(new CarredObject(type, rpgObject));
			rpgObject.CarredBy = _owner;
			return true;
		}

		public void Breake(RPGGameObject rpgObject)
		{
			if (_carring.RemoveAll(c => c.CarredRPGGameObject == rpgObject) > 0)
				rpgObject.CarredBy = null;
		}
	}

	[Serializable]
	public class CarredObject
	{
		public CarredObject(CarringType usedClosingType, RPGGameObject carredRPGGameObject)
		{
			UsedClosingType = usedClosingType;
			CarredRPGGameObject = carredRPGGameObject;
		}

		public CarringType UsedClosingType { get; private set; }
		public RPGGameObject CarredRPGGameObject { get; private set; }
	}
}
