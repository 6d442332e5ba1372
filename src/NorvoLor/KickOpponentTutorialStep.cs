/*
 * Completes when the player kicks. Both fighters are topped up to full health every frame, and the
 * step ends when the opponent carries a DamageInteraction aimed at it with a positive ValuePush.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller.DZInteractiveObject;

namespace NorvoLor
{
    public class KickOpponentTutorialStep : TutorialStep
    {
        public KickOpponentTutorialStep(TutorialStepProperty property) : base(property) {}

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Keeps either side from taking lasting damage while the player practises.
            if (playerCharacter.CurrentHealth < playerCharacter.MaxHealth) playerCharacter.CurrentHealth = playerCharacter.MaxHealth;
            if (opponentCharacter.CurrentHealth < opponentCharacter.MaxHealth) opponentCharacter.CurrentHealth = opponentCharacter.MaxHealth;

            foreach (var interaction in opponent.ActiveInteractions)
            {
				if (interaction is DamageInteraction && ((DamageInteraction)interaction).Damag.ValuePush > 0 && interaction.SubmessiveObject == opponent)
					CompleteStep();
            }
        }
    }
}
