/*
 * Completes once the player pushes the forward axis above zero. The player reference is fetched on
 * the first update and checked from the next one on; moveForward latches, so a single positive
 * frame is enough.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;

namespace NorvoLor
{
    public class MoveTutorialStep : TutorialStep
    {
        public MoveTutorialStep(TutorialStepProperty property) : base(property) {}

        private Human player;

        private bool moveForward;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (player == null)
            {
                player = TPCStaticActionListner.TPCHuman;
                return;
            }

            if (!moveForward)
				moveForward = player.Actions.Moving.Move.ForwardAxis > 0;

            if (moveForward) 
                CompleteStep();
        }
    }
}
