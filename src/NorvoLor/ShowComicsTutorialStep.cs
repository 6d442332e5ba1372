/*
 * Waits for the comics controller to report that comics were disabled, then unsubscribes and
 * completes; the static event subscription is made in StartStep.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using Comics;

namespace NorvoLor
{
    public class ShowComicsTutorialStep : TutorialStep
    {
        public ShowComicsTutorialStep(TutorialStepProperty property) : base(property) { }

        public override void StartStep()
        {
            base.StartStep();
            ComicsController.ComicsDisabled += OnComicsDisabled;
        }

        private void OnComicsDisabled()
        {
            ComicsController.ComicsDisabled -= OnComicsDisabled;
            CompleteStep();
        }
    }
}
