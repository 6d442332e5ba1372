/*
 * Completes once the opponent has been damaged. After a one-second start delay it scans the
 * opponent's active interactions each frame for a DamageInteraction, then waits one more second
 * before calling CompleteStep.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller.DZInteractiveObject;

namespace NorvoLor
{
    public class HitOpponentTutorialStep : TutorialStep
    {
        public HitOpponentTutorialStep(TutorialStepProperty property) : base(property) { }

        private bool finished;
        private float startDelay = 1f;
        private float finishDelay = 1f;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (startDelay > 0)
            {
                startDelay -= deltaTime;
                return;
            }

            foreach (var interaction in opponent.ActiveInteractions)
            {
                if (interaction is DamageInteraction)
                    finished = true;
            }

            if (finished)
            {
                // finished is never reset, so the delay keeps counting down even after the damage
                // interaction is gone.
                finishDelay -= deltaTime;
                if (finishDelay < 0)
                    CompleteStep();
            }
        }
    }
}
