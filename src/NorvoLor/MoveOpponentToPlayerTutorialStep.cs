/*
 * Brings the opponent AI to the player. Every 0.5 s it replaces the opponent's job with a move
 * toward a point near the player, and it completes once the two are within 5 units, clearing the
 * AI job so the opponent stops.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller.AI;
using UnityEngine;

namespace NorvoLor
{
    public class MoveOpponentToPlayerTutorialStep : TutorialStep
    {
        public MoveOpponentToPlayerTutorialStep(TutorialStepProperty property) : base(property) { }

        private float nextUpdate;

        private float minDistance = 5f;
		private float commandUpdateRate = 0.5f;

        public override void StartStep()
        {
            base.StartStep();
            // The first command is delayed by one update interval after the step starts.
            nextUpdate = Time.time + commandUpdateRate;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // When either character is missing, the step returns without commanding or completing.
            if(gw == null || opponent == null)
                return;

            if (Time.time > nextUpdate)
            {
                SetOpponentMovePoint();
                nextUpdate = Time.time + commandUpdateRate;
            }

            if (((gw.ObjTransform.position - opponent.ObjTransform.position).magnitude) < minDistance)
                CompleteStep();
        }

        private void SetOpponentMovePoint()
        {
            var moveJob = new MoveToPointAIJob();
            // Aims one unit inside the finish radius, 4 units from the player along the current
            // line; e.g. an opponent 10 units away is sent to 4 units away.
            moveJob.Point = gw.ObjTransform.position + (opponent.ObjTransform.position - gw.ObjTransform.position).normalized * (minDistance - 1f);
            opponentAi._aiController.ActiveJob = moveJob;
        }

        public override void CompleteStep()
        {
			// Clearing the job keeps the last move command from still driving the opponent after
			// this step ends.
			opponentAi._aiController.ActiveJob = null;
            base.CompleteStep();
        }
    }
}
