using PeldaTia.Framework.Data.Properties;
using TPC_Controller.AI;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace NorvoLor
{
	/// <summary>
	/// The opponent attacks; a sideways swipe of the joystick while it swings dodges to that side
	/// and completes the step. The opponent cannot be beaten meanwhile.
	/// </summary>
	public class DodgeTutorialStep : TutorialStep
	{
		public DodgeTutorialStep(TutorialStepProperty property) : base(property) { }

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
			opponentCharacter.CurrentHealth = opponentCharacter.MaxHealth;
			if (opponentAi._aiController.ActiveJob == null)
				opponentAi._aiController.ActiveJob = new AttackAIJob(opponentCharacter.AILevelMask) { Target = gw.ObjTransform };

			var side = CrossPlatformInputManager.GetAxis("Horizontal");
			// The dodge needs the player able to act (standing, not swinging, with endurance).
			if (opponent.Attacking && Mathf.Abs(side) > 0.3f && gw.Actions.Attacks.AnyAttack != null)
			{
				if (side < 0)
					gw.Actions.Moving.Move.DodgeToLeft();
				else
					gw.Actions.Moving.Move.DodgeToRight();
				CompleteStep();
			}
		}

		public override void CompleteStep()
		{
			opponentAi._aiController.ActiveJob = null;
			base.CompleteStep();
		}
	}
}
