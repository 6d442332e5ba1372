using PeldaTia.Framework.Data.Properties;
using TPC_Controller.AI;
using TPC_Controller.DZInteractiveObject;

namespace NorvoLor
{
	/// <summary>
	/// The opponent attacks the player until the player has blocked three of its blows (the blocks
	/// took part of each); neither fighter can lose meanwhile.
	/// </summary>
	public class BlockHitsTutorialStep : TutorialStep
	{
		private const int HitsToBlock = 3;
		private int blockedHits;

		public BlockHitsTutorialStep(TutorialStepProperty property) : base(property) { }

		public override void StartStep()
		{
			base.StartStep();
			gw.OnAddActiveInteraction += OnAddActiveInteraction;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
			playerCharacter.CurrentHealth = playerCharacter.MaxHealth;
			opponentCharacter.CurrentHealth = opponentCharacter.MaxHealth;
			if (opponentAi._aiController.ActiveJob == null)
				opponentAi._aiController.ActiveJob = new AttackAIJob(opponentCharacter.AILevelMask) { Target = gw.ObjTransform };
		}

		private void OnAddActiveInteraction(Interaction interaction)
		{
			var damage = interaction as DamageInteraction;
			if (damage != null && damage.SubmessiveObject == gw && damage.DamageBeforeBlock - damage.Damag.ValueDamag > 0 && ++blockedHits == HitsToBlock)
				CompleteStep();
		}

		public override void CompleteStep()
		{
			gw.OnAddActiveInteraction -= OnAddActiveInteraction;
			opponentAi._aiController.ActiveJob = null;
			base.CompleteStep();
		}
	}
}
