/*
 * Completes when the configured UI button is clicked. StartStep looks the button up through the
 * element searcher and listens for its click, and the listener removes itself before completing
 * the step.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using UiManager;
using UnityEngine;
using UnityEngine.UI;

namespace NorvoLor
{
    public class PushButtonTutorialStep : TutorialStep
    {
        public PushButtonTutorialStep(TutorialStepProperty property) : base(property) { }

        private Button button;

        public override void StartStep()
        {
            base.StartStep();

            var searcher = UiManageableElementSearcher.instance;
            // Without a searcher no listener is attached, so the step does not complete on its
            // own.
            if (searcher == null)
                return;

            var element = searcher.GetElement(Property.ManageablePanelType, Property.ManageableElementType, true);

            if (element == null)
            {
                throw new System.NullReferenceException(string.Format("Cant find element {0} in {1}",
                    Property.ManageableElementType, Property.ManageablePanelType));
            }

            button = element.GetComponent<Button>();
            button.onClick.AddListener(RemoveListenerAndCompleteStep);

            // An element that is inactive in the hierarchy cannot be clicked, so the step
            // completes at once.
            if (!element.gameObject.activeInHierarchy)
                RemoveListenerAndCompleteStep();
        }

        private void RemoveListenerAndCompleteStep()
        {
			if (button != null) 
				button.onClick.RemoveListener(RemoveListenerAndCompleteStep);
            CompleteStep();
        }
    }
}
