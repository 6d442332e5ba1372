using System;

namespace TPC_Controller.DZInteractiveObject
{
	/// <summary>
	/// Something a fighter can do; StartAction does it.
	/// </summary>
	public class HumanAction
	{
		private readonly Action _start;

		public HumanAction(Action start)
		{
			_start = start;
		}

		public void StartAction(object argument = null)
		{
			_start();
		}
	}

	public class HumanActions
	{
		public HumanActions(Human human)
		{
			Attacks = new HumanAttacks(human);
			Moving = new HumanMoving(human);
		}

		public HumanAttacks Attacks { get; private set; }
		public HumanMoving Moving { get; private set; }
	}

	/// <summary>
	/// Each attack is there (not null) only while the fighter can start it: standing, not swinging
	/// and with the endurance it costs (1, or 2 for the prepared heavy blow).
	/// </summary>
	public class HumanAttacks
	{
		private readonly Human _human;
		private readonly HumanAction _swing;
		private readonly HumanAction _prepare;
		private readonly HumanAction _kick;

		public HumanAttacks(Human human)
		{
			_human = human;
			_swing = new HumanAction(() => human.Swing(1f, 1f));
			_prepare = new HumanAction(human.Prepare);
			_kick = new HumanAction(human.Kick);
		}

		public HumanAction AnyAttack
		{
			get { return _human.CanAct(1f) ? _swing : null; }
		}

		public HumanAction AttackToForward
		{
			get { return _human.CanAct(1f) ? _swing : null; }
		}

		// A heavy blow, struck once it is prepared.
		public HumanAction StartPrepering
		{
			get { return _human.CanAct(2f) ? _prepare : null; }
		}

		// A push that goes past blocks and breaks the guard.
		public HumanAction Kick
		{
			get { return _human.CanAct(1f) ? _kick : null; }
		}
	}

	public class HumanMoving
	{
		private readonly Human _human;
		private readonly HumanAction _stand;

		public HumanMoving(Human human)
		{
			_human = human;
			Move = new HumanMove(human);
			_stand = new HumanAction(human.Stand);
		}

		public HumanMove Move { get; private set; }

		/// <summary>
		/// There while the fighter lies and has health again.
		/// </summary>
		public HumanAction RagdollToStand
		{
			get { return _human.Lying && _human.Character.CurrentHealth > 0 ? _stand : null; }
		}
	}

	/// <summary>
	/// Walking (ForwardAxis, -1 to 1) and turning (TurnAxis), and a dodge a step aside.
	/// </summary>
	public class HumanMove
	{
		private readonly Human _human;

		public HumanMove(Human human)
		{
			_human = human;
		}

		public float ForwardAxis { get; set; }
		public float TurnAxis { get; set; }

		public void DodgeToLeft()
		{
			if (_human.CanAct(1f))
				_human.Dodge(-1f);
		}

		public void DodgeToRight()
		{
			if (_human.CanAct(1f))
				_human.Dodge(1f);
		}
	}
}
