/*
 * Completes on a left mouse press, but only after 2 seconds of real time, so an early click cannot
 * dismiss the tip.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;

namespace NorvoLor
{
    public class ShowTipTutorialStep : TutorialStep
    {
        public ShowTipTutorialStep(TutorialStepProperty property) : base(property) {}

        private float waitTime = 2f;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            waitTime -= Time.unscaledDeltaTime;
            if(waitTime<0)
                if(Input.GetMouseButtonDown(0))
                    CompleteStep();
        }
    }
}
