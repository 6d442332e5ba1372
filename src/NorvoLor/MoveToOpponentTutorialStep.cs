/*
 * Completes as soon as the player comes within 3 units of the opponent, measured between their
 * transforms every frame.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller.AI;
using UnityEngine;

namespace NorvoLor
{
    public class MoveToOpponentTutorialStep : TutorialStep
    {
        private float minDistance;

        public MoveToOpponentTutorialStep(TutorialStepProperty property) : base(property)
        {
            minDistance = 3f;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (((gw.ObjTransform.position - opponent.ObjTransform.position).magnitude) < minDistance)
                CompleteStep();
        }
    }
}
