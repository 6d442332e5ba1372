using UnityEngine;
using UnityEngine.EventSystems;

namespace TPC_Controller.UI
{
	/// <summary>
	/// The attack button: a tap strikes; held longer than HoldTime it prepares a heavy blow, unless
	/// disablePowerAttack. The scene's EventTrigger on the button calls Press and Release.
	/// </summary>
	public class PowerAndSimpleAttackButton : MonoBehaviour
	{
		public const float HoldTime = 0.2f;

		public bool disablePowerAttack;
		private bool _pressed;
		private float _heldFor;

		public void Press()
		{
			_pressed = true;
			_heldFor = 0;
		}

		public void Release()
		{
			var human = TPCStaticActionListner.TPCHuman;
			if (_pressed && _heldFor <= HoldTime && human != null && human.Actions.Attacks.AttackToForward != null)
				human.Actions.Attacks.AttackToForward.StartAction(null);
			_pressed = false;
		}

		private void Update()
		{
			if (!_pressed)
				return;
			_heldFor += Time.unscaledDeltaTime;
			var human = TPCStaticActionListner.TPCHuman;
			if (_heldFor > HoldTime && !disablePowerAttack && human != null && human.Actions.Attacks.StartPrepering != null)
			{
				human.Actions.Attacks.StartPrepering.StartAction(null);
				_pressed = false;
			}
		}
	}

	/// <summary>
	/// The kick button, unless disableKick.
	/// </summary>
	public class KickActivator : MonoBehaviour, IPointerClickHandler
	{
		public bool disableKick;

		public void OnPointerClick(PointerEventData eventData)
		{
			var human = TPCStaticActionListner.TPCHuman;
			if (!disableKick && human != null && human.Actions.Attacks.Kick != null)
				human.Actions.Attacks.Kick.StartAction(null);
		}
	}
}
