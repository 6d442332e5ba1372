// Host side: the main menu's tutorial, as the engine would load it with the MainMenu scene: the
// controller with its overlay, the finder of the elements it points at, and the marks on them.
using NorvoLor;
using PeldaTia;
using UiManager;
using UnityEngine;

public partial class MainMenuScene
{
	public const int MenuTutorialId = 9003;

	public MenuTutorialController Tutorial;

	private void BuildTutorial(Transform root)
	{
		Ui.Set(HomeWindow.gameObject.AddComponent<UiManageablePanel>(), "panelType", UiManageablePanelType.MainMenu);
		ArenaScene.Mark(HomeWindow.Find("ShopButton").gameObject, UiManageableElementType.ShopButton);
		root.gameObject.AddComponent<UiManageableElementSearcher>();
		Tutorial = Ui.Add<MenuTutorialController>(root, "Tutorial");
		Ui.Set(Tutorial, "tutorialIds", new[] { MenuTutorialId });
		Ui.Set(Tutorial, "tutorialUi", ArenaScene.TutorialUi(root));
	}
}
