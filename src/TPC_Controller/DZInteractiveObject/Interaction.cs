using DZ_RPG_Engine;
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject
{
	/// <summary>
	/// Something going on in the fight. Started, it is active on its owner and on the object it acts
	/// on (SubmessiveObject, if any) until it is stopped or, with a a time to end, until then.
	/// </summary>
	public class Interaction
	{
		public Interaction(InteractiveObject owner, InteractiveObject submessiveObject, float expiresAt = 0f)
		{
			Owner = owner;
			SubmessiveObject = submessiveObject;
			ExpiresAt = expiresAt;
		}

		public InteractiveObject Owner { get; private set; }
		public InteractiveObject SubmessiveObject { get; private set; }
		internal float ExpiresAt { get; private set; }

		public void Start()
		{
			Owner.AddActiveInteraction(this);
			if (SubmessiveObject != null && SubmessiveObject != Owner)
				SubmessiveObject.AddActiveInteraction(this);
		}

		public void Stop()
		{
			if (Owner != null)
				Owner.RemoveActiveInteraction(this);
			if (SubmessiveObject != null)
				SubmessiveObject.RemoveActiveInteraction(this);
		}
	}

	/// <summary>
	/// A swing of the owner's weapon, from the start of the swing to the hit. The hit's power is
	/// multiplied by PowerMultiplier.
	/// </summary>
	public class AttackInteraction : Interaction
	{
		public AttackInteraction(Human owner, float powerMultiplier) : base(owner, null)
		{
			PowerMultiplier = powerMultiplier;
		}

		public float PowerMultiplier { get; set; }
	}

	/// <summary>
	/// A block of the owner. With ClothArmor it is the armour's, always on and against blows from
	/// any side; without, it is the guard of weapon or shield, held against blows from the front.
	/// Its power is multiplied by Multiplier.
	/// </summary>
	public class BlockInteraction : Interaction
	{
		public BlockInteraction(Human owner, ClothArmor clothArmor) : base(owner, null)
		{
			ClothArmor = clothArmor;
			Multiplier = 1f;
		}

		public ClothArmor ClothArmor { get; private set; }
		public float Multiplier { get; set; }
	}

	/// <summary>
	/// What a blow does: the health it takes, how far it pushes, and who struck it.
	/// </summary>
	public class Damag
	{
		public Damag(float valueDamag, float valuePush, Human source)
		{
			ValueDamag = valueDamag;
			ValuePush = valuePush;
			Source = source;
		}

		public float ValueDamag { get; private set; }
		public float ValuePush { get; private set; }
		public Human Source { get; private set; }
	}

	/// <summary>
	/// A blow landed by Damag.Source on SubmessiveObject; DamageBeforeBlock is what it would have
	/// taken without the blocks. Stays active on both for a moment.
	/// </summary>
	public class DamageInteraction : Interaction
	{
		public const float ShowTime = 0.5f;

		public DamageInteraction(Damag damag, Human target, float damageBeforeBlock)
			: base(damag.Source, target, Time.time + ShowTime)
		{
			Damag = damag;
			DamageBeforeBlock = damageBeforeBlock;
		}

		public Damag Damag { get; private set; }
		public float DamageBeforeBlock { get; private set; }
	}
}
