using System;
using System.Collections.Generic;
using System.Linq;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject
{
	/// <summary>
	/// A fighter in the arena, moved and made to fight through its Actions by the player's controls
	/// or by the AI. Its strength, health and endurance are those of the RPG character its
	/// HumanAdapter shows. A swing hits the hostile fighters (another FractionMask) standing in front
	/// within the weapon's length and a step; the blocks of the one hit divide the blow. A fighter
	/// at no health falls and lies until it has health again and stands up.
	/// </summary>
	public class Human : InteractiveObject
	{
		public const float WalkSpeed = 3f;
		public const float TurnSpeed = 180f;
		public const float DodgeDistance = 2f;
		public const float Step = 1f;
		public const float FistLength = 0.5f;
		public const float FistMass = 0.5f;
		public const float PrepareTime = 0.5f;
		public const float HeavyMultiplier = 1.5f;
		public const float KickReach = 1.5f;
		public const float KickPush = 1f;
		public const float GuardBreakTime = 1f;
		public const float EnduranceRegen = 1f;
		// How far round from straight ahead a blow reaches, as the cosine of the angle.
		private const float FrontCos = 0.7f;

		private HumanAdapter _adapter;
		private AttackInteraction _attack;
		private float _swingLeft;
		private float _prepareLeft = -1f;
		private BlockInteraction _guard;
		private float _guardBroken;
		private Human _lastHitBy;

		public event Action<Interaction> OnAddActiveInteraction;

		public Human()
		{
			Actions = new HumanActions(this);
		}

		public HumanActions Actions { get; private set; }

		/// <summary>
		/// Held by the block button or the AI: the fighter guards with weapon or shield.
		/// </summary>
		public bool BlockHeld { get; set; }

		public bool Lying { get; private set; }

		public bool Attacking
		{
			get { return _attack != null || _prepareLeft >= 0; }
		}

		public HumanCharacter Character
		{
			get { return Adapter.HumanRPGObject; }
		}

		public float Reach
		{
			get { return WeaponLength() + Step; }
		}

		private HumanAdapter Adapter
		{
			get { return _adapter != null ? _adapter : _adapter = GetComponent<HumanAdapter>(); }
		}

		public bool IsHostile(Human other)
		{
			return other != null && other != this && other.Character.FractionMask != Character.FractionMask;
		}

		protected override void OnInteractionAdded(Interaction interaction)
		{
			if (OnAddActiveInteraction != null)
				OnAddActiveInteraction(interaction);
		}

		private void Start()
		{
			// The armour blocks all the time.
			foreach (var carred in Character.ClosedOnHuman.AllCarringObjects)
				if (carred.CarredRPGGameObject is ClothArmor)
					new BlockInteraction(this, (ClothArmor)carred.CarredRPGGameObject).Start();
		}

		private void Update()
		{
			var dt = Time.deltaTime;
			foreach (var interaction in ActiveInteractions)
				if (interaction.ExpiresAt > 0 && interaction.ExpiresAt <= Time.time)
					interaction.Stop();
			if (Lying)
				return;
			if (Character.CurrentHealth <= 0)
			{
				Fall(_lastHitBy);
				return;
			}
			if (!Attacking && Character.CurrentEndurence < Character.MaxEndurence)
				Character.CurrentEndurence = Mathf.Min(Character.MaxEndurence, Character.CurrentEndurence + EnduranceRegen * dt);

			_guardBroken -= dt;
			var guard = BlockHeld && _guardBroken <= 0 && !Attacking;
			if (guard && _guard == null)
			{
				_guard = new BlockInteraction(this, null);
				_guard.Start();
			}
			else if (!guard && _guard != null)
			{
				_guard.Stop();
				_guard = null;
			}

			if (_prepareLeft >= 0)
			{
				_prepareLeft -= dt;
				if (_prepareLeft < 0)
					Swing(HeavyMultiplier, 2f);
			}
			else if (_attack != null)
			{
				_swingLeft -= dt;
				if (_swingLeft <= 0)
				{
					var attack = _attack;
					_attack = null;
					Hit(attack);
					attack.Stop();
				}
			}

			var move = Actions.Moving.Move;
			transform.Rotate(0f, Mathf.Clamp(move.TurnAxis, -1f, 1f) * TurnSpeed * dt, 0f);
			transform.position += transform.forward * (Mathf.Clamp(move.ForwardAxis, -1f, 1f) * WalkSpeed * dt);
		}

		internal bool CanAct(float endurance)
		{
			return !Lying && !Attacking && Character.CurrentHealth > 0 && Character.CurrentEndurence >= endurance;
		}

		internal void Swing(float powerMultiplier, float endurance)
		{
			Character.CurrentEndurence -= endurance;
			var weapon = CarriedWeapon();
			var mass = weapon != null ? weapon.Mass : FistMass;
			_swingLeft = MathFunctions.WeaponAttackDurationClamper(
				MathFunctions.WeaponAttackDuration(mass) / MathFunctions.AttackSpeedMultiplier(Character.MaxSterngth));
			_attack = new AttackInteraction(this, powerMultiplier);
			_attack.Start();
		}

		internal void Prepare()
		{
			_prepareLeft = PrepareTime;
		}

		internal void Kick()
		{
			Character.CurrentEndurence -= 1f;
			var power = 0.5f * MathFunctions.AttackPowerMultiplier(Character.MaxSterngth);
			foreach (var target in InFront(KickReach))
				target.TakeBlow(this, power, KickPush);
		}

		internal void Dodge(float side)
		{
			Character.CurrentEndurence -= 1f;
			transform.position += transform.right * (side * DodgeDistance);
		}

		internal void Stand()
		{
			Lying = false;
			_lastHitBy = null;
		}

		private void Hit(AttackInteraction attack)
		{
			var weapon = CarriedWeapon();
			var power = MathFunctions.WeaponAttackPower(WeaponLength(), weapon != null ? weapon.Mass : FistMass)
				* MathFunctions.AttackPowerMultiplier(Character.MaxSterngth) * attack.PowerMultiplier;
			foreach (var target in InFront(Reach))
				target.TakeBlow(this, power, 0f);
		}

		private IEnumerable<Human> InFront(float reach)
		{
			return GetAll().OfType<Human>().Where(h => IsHostile(h) && !h.Lying && Ahead(this, h.transform.position, reach)).ToList();
		}

		private static bool Ahead(Human from, Vector3 point, float reach)
		{
			var to = point - from.transform.position;
			to.y = 0;
			return to.magnitude <= reach && (to.magnitude < 0.01f || Vector3.Dot(from.transform.forward, to.normalized) >= FrontCos);
		}

		/// <summary>
		/// A blow of the source. A push (kick) goes past the blocks, pushes back and breaks the guard;
		/// any other blow is divided by one plus the blocks' power: the armour's, and the guard's when
		/// it faces the source, or by chance (the passive block) when the fighter faces it unguarded.
		/// </summary>
		private void TakeBlow(Human source, float power, float push)
		{
			if (Lying || Adapter.UndeadDelay > 0)
				return;
			var block = 0f;
			var facing = Ahead(this, source.transform.position, float.MaxValue);
			if (push <= 0)
			{
				foreach (var blockInteraction in ActiveInteractions.OfType<BlockInteraction>().Where(b => b.Owner == this))
				{
					if (blockInteraction.ClothArmor != null)
						block += blockInteraction.ClothArmor.BlockPower * blockInteraction.Multiplier;
					else if (facing)
						block += GuardPower() * blockInteraction.Multiplier;
				}
				if (_guard == null && facing && UnityEngine.Random.value < Character.MaxPassiveBlock)
					block += GuardPower();
			}
			var damage = power / (1f + block);
			new DamageInteraction(new Damag(damage, push, source), this, power).Start();
			Character.CurrentHealth -= damage;
			_lastHitBy = source;
			if (push > 0)
			{
				var away = transform.position - source.transform.position;
				away.y = 0;
				transform.position += away.normalized * push;
				_guardBroken = GuardBreakTime;
			}
			if (Character.CurrentHealth <= 0)
				Fall(source);
		}

		private void Fall(Human killer)
		{
			Lying = true;
			if (_attack != null)
				_attack.Stop();
			if (_guard != null)
				_guard.Stop();
			_attack = null;
			_guard = null;
			_prepareLeft = -1f;
			BlockHeld = false;
			Actions.Moving.Move.ForwardAxis = 0;
			Actions.Moving.Move.TurnAxis = 0;
			Adapter.Killed(killer);
		}

		// The guard is the shield's, half its mass, or else the weapon's.
		private float GuardPower()
		{
			var shield = Carried().FirstOrDefault(w => w.Weapon_Type == WeaponType.Shield);
			return shield != null ? shield.Mass / 2f : 0.5f;
		}

		private Weapon CarriedWeapon()
		{
			return Carried().FirstOrDefault(w => w.Weapon_Type != WeaponType.Shield);
		}

		private float WeaponLength()
		{
			var weapon = CarriedWeapon();
			return weapon != null ? weapon.Length : FistLength;
		}

		private IEnumerable<Weapon> Carried()
		{
			return Character.ClosedOnHuman.AllCarringObjects.Select(c => c.CarredRPGGameObject).OfType<Weapon>();
		}
	}
}
