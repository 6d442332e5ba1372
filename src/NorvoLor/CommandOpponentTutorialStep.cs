using PeldaTia.Framework.Data.Properties;
using TPC_Controller.AI;

namespace NorvoLor
{
	/// <summary>
	/// Gives the opponent the job the step names (none, go to the player, attack, or attack in
	/// series) and completes at once.
	/// </summary>
	public class CommandOpponentTutorialStep : TutorialStep
	{
		public CommandOpponentTutorialStep(TutorialStepProperty property) : base(property) { }

		public override void StartStep()
		{
			base.StartStep();
			AIJob job = null;
			switch (property.AiBehaviourType)
			{
				case TutorialAiBehaviourType.MoveToPoint:
					job = new MoveToPointAIJob { Point = gw.ObjTransform.position };
					break;
				case TutorialAiBehaviourType.Attack:
					job = new AttackAIJob(opponentCharacter.AILevelMask) { Target = gw.ObjTransform };
					break;
				case TutorialAiBehaviourType.SequenceAttack:
					job = new SequentialAttackAiJob(opponentCharacter.AILevelMask, 2, 1) { Target = gw.ObjTransform };
					break;
			}
			opponentAi._aiController.ActiveJob = job;
			CompleteStep();
		}
	}
}
