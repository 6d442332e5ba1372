using System;
using DZ_RPG_Engine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace AdapterRPGtoTPC
{
	/// <summary>
	/// Joins a fighter in the arena to its RPG character: announces its death with the killer, and
	/// moves the player's fighter by the joystick's axes.
	/// </summary>
	public class HumanAdapter : MonoBehaviour
	{
		public static event Action<HumanCharacter, HumanCharacter> OnKillingHum;

		public HumanCharacter HumanRPGObject { get; internal set; }

		/// <summary>
		/// Seconds left in which blows do nothing, set after a revive; it goes on counting below
		/// zero.
		/// </summary>
		public float UndeadDelay { get; set; }

		private void Update()
		{
			UndeadDelay -= Time.deltaTime;
			var human = GetComponent<Human>();
			if (HumanRPGObject.ControlledByPlayer && human == TPCStaticActionListner.TPCHuman && !human.Lying)
			{
				human.Actions.Moving.Move.ForwardAxis = CrossPlatformInputManager.GetAxis("Vertical");
				human.Actions.Moving.Move.TurnAxis = CrossPlatformInputManager.GetAxis("Horizontal");
			}
		}

		internal void Killed(Human killer)
		{
			if (OnKillingHum != null)
				OnKillingHum(killer != null ? killer.Character : null, HumanRPGObject);
		}

		private void OnDestroy()
		{
			if (TPCStaticActionListner.TPCHuman == GetComponent<Human>())
				TPCStaticActionListner.TPCHuman = null;
		}
	}
}
