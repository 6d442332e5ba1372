using PeldaTia.Framework.Data.Properties;
using UiManager;

namespace NorvoLor
{
	/// <summary>
	/// Waits until the player has selected the pad (the tab of the window) that shows the step's
	/// element; completes on the first frame it is on screen.
	/// </summary>
	public class EnsurePadSelectedTutorialStep : TutorialStep
	{
		public EnsurePadSelectedTutorialStep(TutorialStepProperty property) : base(property) { }

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
			var searcher = UiManageableElementSearcher.instance;
			if (searcher != null && searcher.GetElement(property.ManageablePanelType, property.ManageableElementType) != null)
				CompleteStep();
		}
	}
}
