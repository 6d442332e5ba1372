// Host side: the battle tutorial's scene ("Tutorial"), as the engine would load it: the spawn
// points, the tutorial with its message panel and fade, the fight controls marked for the steps,
// the end-of-battle panels; and the hint and comics prefabs the tutorial steps load.
using Comics;
using NorvoLor;
using PeldaTia;
using UiManager;
using UnityEngine;

public partial class ArenaScene
{
	public const string TutorialName = "Tutorial";

	public TutorialController Tutorial;
	public GameObject MoveJoystick;

	public static ArenaScene BuildTutorial()
	{
		var scene = new ArenaScene();
		var root = scene.Root = new GameObject(TutorialName);
		root.SetActive(false);
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.transform.SetParent(root.transform);
		var spawn = new GameObject("TutorialSpawn").AddComponent<TutorialSpawnSystem>();
		spawn.transform.SetParent(root.transform);
		Points(spawn.transform, 2, 5f, Vector3.zero);
		Ui.Set(spawn, "_playerSpawnPoint", spawn.transform.GetChild(0));
		Ui.Set(spawn, "_enemieSpawnPoint", spawn.transform.GetChild(1));

		BuildHud(scene);
		var canvas = scene.GameEnd.transform.parent;
		canvas.gameObject.AddComponent<UiManageableElementSearcher>();
		Ui.Set(scene.Controls.AddComponent<UiManageablePanel>(), "panelType", UiManageablePanelType.Arena);
		scene.MoveJoystick = Ui.Node("MoveJoystick", scene.Controls.transform);
		Ui.Node("Stick", scene.MoveJoystick.transform);
		Mark(scene.MoveJoystick, UiManageableElementType.MoveJoystick);
		Mark(scene.AttackButton.gameObject, UiManageableElementType.AttackButton);
		Mark(scene.BlockButton.gameObject, UiManageableElementType.BlockButton);
		Mark(scene.KickButton.gameObject, UiManageableElementType.KickButton);

		var tutorial = scene.Tutorial = Ui.Add<TutorialController>(canvas, "Tutorial");
		Ui.Set(tutorial, "tutorialIds", new[] { 9000, 9001, 9002 });
		Ui.Set(tutorial, "allowCompleteTutorial", true);
		Ui.Set(tutorial, "tutorialUi", TutorialUi(canvas));
		root.SetActive(true);
		return scene;
	}

	// Marks an element the tutorial steps point at, with a glow to highlight it.
	public static void Mark(GameObject element, UiManageableElementType type)
	{
		element.AddComponent<UiManageableElement>().Type = type;
		var glow = Ui.Node("Glow", element.transform);
		glow.SetActive(false);
		Ui.Set(element.AddComponent<HighlightEffect>(), "highlight", glow.AddComponent<CanvasGroup>());
	}

	// The tutorial's overlay, inactive until the controller picks a tutorial: the message panel with
	// its button to show the message again, and the fade with the container a step lifts its element
	// into; and the prefabs the steps load.
	public static TutorialUi TutorialUi(Transform parent)
	{
		RegisterTutorialPrefabs();
		var ui = Ui.Add<TutorialUi>(parent, "TutorialUi");
		var fade = Ui.Node("Fade", ui.transform);
		fade.SetActive(false);
		Ui.Set(ui, "elementContainer", fade.GetComponent<RectTransform>());
		var panel = ui.messagePanel = Ui.Add<MessagePanelController>(ui.transform, "MessagePanel");
		Ui.Set(panel, "messageText", Ui.Text(panel.transform, "Message"));
		Ui.Set(panel, "showMessageButton", Ui.Button(ui.transform, "ShowMessage"));
		Ui.Set(panel, "minPanelSize", new Vector2(100f, 40f));
		Ui.Set(panel, "maxPanelSize", new Vector2(800f, 200f));
		ui.gameObject.SetActive(false);
		return ui;
	}

	// The finger hints on a button and on the joystick, and the comic told at the start.
	private static void RegisterTutorialPrefabs()
	{
		var click = Ui.Prefab("ClickHint");
		Ui.Set(click.AddComponent<ButtonClickHint>(), "_animator", click.AddComponent<Animator>());
		EngineHost.RegisterPrefab("Tutorial/ClickHint", click);
		var swipe = Ui.Prefab("SwipeHint");
		swipe.AddComponent<JoystickSwipeHint>();
		Ui.Add<Animator>(swipe.transform, "Finger");
		EngineHost.RegisterPrefab("Tutorial/SwipeHint", swipe);

		var comics = Ui.Prefab("Comics");
		comics.AddComponent<Canvas>();
		var controller = comics.AddComponent<ComicsController>();
		var frames = new GameObject[3];
		for (var i = 0; i < frames.Length; i++)
			frames[i] = Ui.Node("Frame" + i, comics.transform);
		Ui.Set(controller, "frames", frames);
		var caption = Ui.Text(comics.transform, "Caption", "Sold to the arena, you fight for your freedom.");
		Ui.Set(caption.gameObject.AddComponent<TextAnimatorController>(), "text", caption);
		Ui.Button(comics.transform, "Next").onClick.AddListener(controller.Next);
		var skip = Ui.Button(comics.transform, "Skip");
		skip.onClick.AddListener(controller.Skip);
		Ui.Set(controller, "skipButton", skip);
		EngineHost.RegisterPrefab("Tutorial/Comics", comics);
	}
}
