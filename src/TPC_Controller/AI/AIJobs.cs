using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller.AI
{
	/// <summary>
	/// What an AI-driven fighter is doing; run every frame by its AIController.
	/// </summary>
	public abstract class AIJob
	{
		public abstract void Execute(Human human, float deltaTime);

		/// <summary>
		/// Turns the fighter towards the point and walks until it is within the distance; true
		/// when there.
		/// </summary>
		protected static bool GoTo(Human human, Vector3 point, float distance)
		{
			var move = human.Actions.Moving.Move;
			var to = point - human.ObjTransform.position;
			to.y = 0;
			var angle = Vector3.Angle(human.ObjTransform.forward, to) * Mathf.Sign(Vector3.Cross(human.ObjTransform.forward, to).y);
			move.TurnAxis = Mathf.Clamp(angle / 45f, -1f, 1f);
			var there = to.magnitude <= distance;
			move.ForwardAxis = there || Mathf.Abs(angle) > 60f ? 0f : 1f;
			return there;
		}

		internal static void Halt(Human human)
		{
			human.Actions.Moving.Move.ForwardAxis = 0;
			human.Actions.Moving.Move.TurnAxis = 0;
			human.BlockHeld = false;
		}
	}

	/// <summary>
	/// Drives one fighter with its ActiveJob; without a job the fighter stands still.
	/// </summary>
	public class AIController
	{
		public AIController(Human human)
		{
			Human = human;
		}

		public Human Human { get; private set; }
		public AIJob ActiveJob { get; set; }

		public void Update(float deltaTime)
		{
			if (Human.Lying)
				return;
			if (ActiveJob != null)
				ActiveJob.Execute(Human, deltaTime);
			else
				AIJob.Halt(Human);
		}
	}

	public class MoveToPointAIJob : AIJob
	{
		public Vector3 Point { get; set; }

		public override void Execute(Human human, float deltaTime)
		{
			GoTo(human, Point, 1f);
		}
	}

	/// <summary>
	/// Goes at the Target and strikes whenever it is in reach, a second apart. A clever fighter
	/// (AIType.Clever in its AI level mask) strikes twice as often and guards while the target
	/// swings at it.
	/// </summary>
	public class AttackAIJob : AIJob
	{
		private float _pause;

		public AttackAIJob(int aiLevelMask)
		{
			Clever = (aiLevelMask & (int)DZ_RPG_Engine.AIType.Clever) != 0;
		}

		public Transform Target { get; set; }
		protected bool Clever { get; private set; }

		public override void Execute(Human human, float deltaTime)
		{
			var target = InteractiveObject.Get(Target) as Human;
			if (target == null || target.Lying)
			{
				Halt(human);
				return;
			}
			_pause -= deltaTime;
			var inReach = GoTo(human, Target.position, human.Reach * 0.8f);
			human.BlockHeld = Clever && inReach && target.Attacking;
			if (inReach && !human.BlockHeld && _pause <= 0 && human.Actions.Attacks.AnyAttack != null)
			{
				human.Actions.Attacks.AnyAttack.StartAction();
				_pause = NextPause();
			}
		}

		protected virtual float NextPause()
		{
			return Clever ? 0.5f : 1f;
		}
	}

	/// <summary>
	/// Attacks in series of the given count, resting the given seconds between series.
	/// </summary>
	public class SequentialAttackAiJob : AttackAIJob
	{
		private readonly int _series;
		private readonly float _rest;
		private int _struck;

		public SequentialAttackAiJob(int aiLevelMask, int series, float rest) : base(aiLevelMask)
		{
			_series = series;
			_rest = rest;
		}

		protected override float NextPause()
		{
			if (++_struck < _series)
				return 0f;
			_struck = 0;
			return _rest;
		}
	}
}
