/*
 * Keeps the opponent at no less than half health while the player attacks, and completes once the
 * player's endurance falls below 0.1; on completion the opponent is restored to full health.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;

namespace NorvoLor
{
    public class HitUntilEmptyEnergy : TutorialStep
    {
        public HitUntilEmptyEnergy(TutorialStepProperty property) : base(property) { }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (opponentCharacter.CurrentHealth < 0.5f * opponentCharacter.MaxHealth) 
				opponentCharacter.CurrentHealth = 0.5f * opponentCharacter.MaxHealth;
			if (playerCharacter.CurrentEndurence < 0.1f)
				CompleteStep();
        }
        public override void CompleteStep()
        {
            opponentCharacter.CurrentHealth = opponentCharacter.MaxHealth;
            base.CompleteStep();
        }
    }
}
