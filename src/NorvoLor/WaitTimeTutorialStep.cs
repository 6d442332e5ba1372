/*
 * Completes after 5 seconds of unscaled time, so slowed or paused game time does not stretch the
 * wait.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;

namespace NorvoLor
{
    public class WaitTimeTutorialStep : TutorialStep
    {
        public WaitTimeTutorialStep(TutorialStepProperty property) : base(property) {}

        private float waitTime = 5;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            waitTime -= Time.unscaledDeltaTime;
			if(waitTime < 0)
				CompleteStep();
        }
    }
}
