// Host side: a battle scene ("Arena1" to "Arena4"), as the engine would load it: the spawn points of
// the three kinds of battle, the fight controls, and the end-of-battle, pause and revive panels.
using System.Linq;
using BattleGenerator;
using DZTimeScale;
using GGBoosters;
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class ArenaScene
{
	public GameObject Root;
	/// <summary>
	/// The end-of-battle controller that BuildHud creates; Panel searches only its direct children
	/// for the panels on screen.
	/// </summary>
	public GameEndController GameEnd;
	public GameObject Controls;
	public Button AttackButton;
	public Button BlockButton;
	public Button KickButton;
	public Button PauseButton;

	/// <summary>
	/// The match is by prefix and case-sensitive, so "Arena1" to "Arena4" pass, as would any other
	/// name starting with "Arena", while "arena1" does not.
	/// </summary>
	public static bool IsArena(string sceneName)
	{
		return sceneName.StartsWith("Arena");
	}

	// The panel on screen whose name is given, or null.
	public Transform Panel(string name)
	{
		// Cast<Transform> walks only GameEnd's immediate children, and the prefix test lets
		// "VictoryPanel" find a child named "VictoryPanel(Clone)"; with a short prefix such as
		// "Pause", whichever of "PausePanel" or "PauseBattleRoyal" comes first is returned.
		return GameEnd.transform.Cast<Transform>().FirstOrDefault(t => t != null && t.name.StartsWith(name));
	}

	/// <summary>
	/// Delegates to FindIn, so the whole subtree of parent is searched, inactive objects included,
	/// and the first object with that exact name decides the result.
	/// </summary>
	public static Button Button(Component parent, string name)
	{
		return MainMenuScene.FindIn<Button>(parent, name);
	}

	// Plays the player's part for a frame, as a player would: turns to the nearest enemy standing
	// with the joystick, walks up to it and strikes.
	public void Steer()
	{
		// The target is the nearest hostile human still standing, ranked by full 3D distance; with
		// no player, a lying player or no such human the target is null.
		var player = TPCStaticActionListner.TPCHuman;
		var enemy = player == null || player.Lying ? null : InteractiveObject.GetAll().OfType<Human>()
			.Where(h => player.IsHostile(h) && !h.Lying)
			.OrderBy(h => Vector3.Distance(h.ObjTransform.position, player.ObjTransform.position)).FirstOrDefault();
		// Zeroing both axes on this branch keeps the last frame's turn or walk input from carrying
		// on once there is nothing to fight.
		if (enemy == null)
		{
			EngineHost.SetAxis("Horizontal", 0);
			EngineHost.SetAxis("Vertical", 0);
			return;
		}
		var to = enemy.ObjTransform.position - player.ObjTransform.position;
		// Flattening drops height, so the angle below is a turn about the vertical axis and
		// to.magnitude is ground distance only.
		to.y = 0;
		// Vector3.Angle is unsigned (0 to 180); the sign comes from the cross product's y, which
		// is positive when the enemy is to the right: forward (0,0,1) and to (1,0,0) give y = 1,
		// so +90. An enemy straight behind gives y = 0, Mathf.Sign(0) is 1, so the turn goes
		// right.
		var angle = Vector3.Angle(player.ObjTransform.forward, to) * Mathf.Sign(Vector3.Cross(player.ObjTransform.forward, to).y);
		// Turn input grows with the angle and saturates at 45 degrees: 20 degrees gives about
		// 0.44, 90 degrees gives 1.
		EngineHost.SetAxis("Horizontal", Mathf.Clamp(angle / 45f, -1f, 1f));
		// Walks forward only while farther than 80% of Reach and roughly facing the enemy; with
		// Reach 2 it stops closing at 1.6, which leaves a band up to 2 where the strike below can
		// fire.
		EngineHost.SetAxis("Vertical", to.magnitude > player.Reach * 0.8f && Mathf.Abs(angle) < 60f ? 1f : 0f);
		// Strikes only within Reach and inside a 30-degree cone, tighter than the 60 degrees
		// allowed for walking, so near the enemy it keeps turning in place until it lines up.
		if (to.magnitude <= player.Reach && Mathf.Abs(angle) < 30f)
			EngineHost.Click(AttackButton);
	}

	/// <summary>
	/// The root stays inactive while every component is added and wired and is switched on only at
	/// the end, so the components wake with their references already in place.
	/// </summary>
	public static ArenaScene Build(string name)
	{
		var scene = new ArenaScene();
		var root = scene.Root = new GameObject(name);
		root.SetActive(false);
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.SetParent(root.transform);
		// From (0, 20, -20) looking at the origin, the camera looks down at 45 degrees on the
		// centre of the spawn circles.
		camera.transform.position = new Vector3(0, 20, -20);
		camera.transform.LookAt(Vector3.zero);

		// One revive dialog prefab is shared by the deathmatch and team spawn systems; the battle
		// royal system gets none here.
		var revive = ReviveDialogPrefab();
		var deathmatch = new GameObject("DeathMatchSpawn").AddComponent<DeathMathSpawnSystem>();
		deathmatch.transform.SetParent(root.transform);
		deathmatch.ReviveDialogPrefab = revive;
		// Eight deathmatch points on a circle of radius 15 round the origin, each facing the
		// centre.
		Points(deathmatch.transform, 8, 15f, Vector3.zero);
		var command = new GameObject("CommandMatchSpawn").AddComponent<CommandMathSpawnSystem>();
		command.transform.SetParent(root.transform);
		command.ReviveDialogPrefab = revive;
		// Two teams of four on small circles of radius 2, centred 8 units either side of the
		// origin along z, so each group faces its own centre rather than the other team.
		Points(Child(command.transform, "Team0"), 4, 2f, new Vector3(0, 0, -8));
		Points(Child(command.transform, "Team1"), 4, 2f, new Vector3(0, 0, 8));
		var royal = new GameObject("BattleRoyalSpawn").AddComponent<BattleRoyalSpawnSystem>();
		royal.transform.SetParent(root.transform);
		var spawnPoints = Child(royal.transform, "SpawnPoints");
		Points(spawnPoints, 10, 15f, Vector3.zero);
		var weapons = Child(royal.transform, "WeaponSpawnPoints");
		// Three weapon points along x at -3, 0 and 3; i % 2 gives the enum values 0, 1, 0.
		for (var i = 0; i < 3; i++)
		{
			var point = new GameObject("Weapon" + i).AddComponent<WeaponSpawnPoint>();
			point.transform.SetParent(weapons);
			point.transform.position = new Vector3(i * 3 - 3, 0, 0);
			Ui.Set(point, "_type", (DZ_RPG_Engine.WeaponType)(i % 2));
			Ui.Set(point, "_numMax", 3);
		}
		// The same SpawnPoints and WeaponSpawnPoints objects that hold the points made above are
		// handed to the royal system.
		Ui.Set(royal, "spawnPoints", spawnPoints);
		Ui.Set(royal, "weaponSpawnPoints", weapons);
		Ui.Set(royal, "nickPrefab", NickPrefab());
		new GameObject("Boosters").AddComponent<BoostersControllerOnSingleBtl>().transform.SetParent(root.transform);
		new GameObject("Fps").AddComponent<FpsWatcher>().transform.SetParent(root.transform);
		BuildHud(scene);
		// BuildArenaQuests takes scene.GameEnd and looks up "_vctrPanelPrefub", both of which
		// BuildHud sets, so this call must come after BuildHud.
		MainMenuScene.BuildArenaQuests(root.transform, scene.GameEnd);
		root.SetActive(true);
		return scene;
	}

	// The canvas with the fight controls and the end-of-battle and pause panels.
	private static void BuildHud(ArenaScene scene)
	{
		var canvas = Ui.Node("Canvas", scene.Root.transform);
		canvas.AddComponent<Canvas>();
		scene.Controls = Ui.Node("Controls", canvas.transform);
		scene.AttackButton = Ui.Button(scene.Controls.transform, "Attack");
		// Attack uses pointer-down and pointer-up triggers rather than onClick, so Press and
		// Release arrive as separate events around the time the button is held.
		var attack = scene.AttackButton.gameObject.AddComponent<PowerAndSimpleAttackButton>();
		var trigger = scene.AttackButton.gameObject.AddComponent<EventTrigger>();
		trigger.triggers.Add(Entry(EventTriggerType.PointerDown, attack.Press));
		trigger.triggers.Add(Entry(EventTriggerType.PointerUp, attack.Release));
		scene.BlockButton = Ui.Button(scene.Controls.transform, "Block");
		scene.BlockButton.gameObject.AddComponent<BtnBlockOnDown>();
		scene.KickButton = Ui.Button(scene.Controls.transform, "Kick");
		scene.KickButton.gameObject.AddComponent<KickActivator>();
		scene.PauseButton = Ui.Button(scene.Controls.transform, "Pause");

		var end = scene.GameEnd = Ui.Add<GameEndController>(canvas.transform, "GameEnd");
		// The same GameEndController that owns the end and pause panels also takes the pause
		// button.
		scene.PauseButton.onClick.AddListener(end.TogglePause);
		Ui.Set(end, "_vctrPanelPrefub", EndPanel("VictoryPanel", true));
		Ui.Set(end, "_deadPanelPrefub", EndPanel("DeadPanel", false));
		Ui.Set(end, "_pausePanelPrefub", PausePanel("PausePanel"));
		Ui.Set(end, "pauseBattleRoyal", PausePanel("PauseBattleRoyal"));
		Ui.Set(end, "rewardLeaguePrefab", LeagueRewardPanel());
		// The new-league panel reuses a won end panel, so it carries the Victory text and the
		// Replay button besides the league image and sword.
		var newLeague = EndPanel("NewLeaguePanel", true);
		var league = Ui.Add<Image>(newLeague, "League").gameObject.AddComponent<ShowRewardLeagueSprite>();
		Ui.Set(league, "spriteUsageTypes", SpriteUsageTypes.LeagueFightIcon);
		Ui.Set(league, "sword", Ui.Add<Image>(newLeague, "Sword"));
		Ui.Set(end, "newItemLeague", newLeague);
		Ui.Set(end, "endBattleRoyalPanel1", EndPanel("WeeklyResultPanel", false));
		Ui.Set(end, "endBattleRoyalPanel2", EndPanel("DailyResultPanel", false));
		end.RateAppDialogPrefab = Ui.Prefab("RateAppDialog");
		// The fight controls are handed in as the one object to hide at the end.
		Ui.Set(end, "_hideOnEnd", new[] { scene.Controls });
	}

	private static Transform Child(Transform parent, string name)
	{
		var child = new GameObject(name).transform;
		child.SetParent(parent);
		return child;
	}

	// Spawn points on a circle round the centre, facing it.
	private static void Points(Transform parent, int count, float radius, Vector3 centre)
	{
		for (var i = 0; i < count; i++)
		{
			var point = Child(parent, "Point" + i);
			// Angles are evenly spaced: count 4 gives 0, 90, 180 and 270 degrees; count 0 skips
			// the loop, so the division never runs.
			var angle = i * 360f / count;
			// Rotating Vector3.forward by the angle about y and scaling by radius puts point 1 of
			// a radius-2 circle centred at (0,0,-8) at (2,0,-8).
			point.position = centre + Quaternion.Euler(0, angle, 0) * Vector3.forward * radius;
			// With radius 0 every point sits on the centre and the direction is zero, so the guard
			// falls back to facing forward instead of passing a zero vector to LookRotation.
			point.rotation = Quaternion.LookRotation(centre - point.position == Vector3.zero ? Vector3.forward : centre - point.position);
		}
	}

	private static EventTrigger.Entry Entry(EventTriggerType type, System.Action action)
	{
		var entry = new EventTrigger.Entry { eventID = type };
		// The lambda drops the BaseEventData, so any parameterless method can serve as a trigger
		// callback.
		entry.callback.AddListener(data => action());
		return entry;
	}

	private static NickNameOverHead NickPrefab()
	{
		var nick = EngineHost.CreatePrefab("NickName");
		var view = nick.AddComponent<NickNameOverHead>();
		// The nickname floats 2.2 units above its anchor.
		Ui.Set(view, "offset", new Vector3(0, 2.2f, 0));
		Ui.Set(view, "nickText", Ui.Text(nick.transform, "Nick"));
		return view;
	}

	// A result panel: back to the menu, and the player's next fight.
	private static Transform EndPanel(string name, bool won)
	{
		var panel = Ui.Prefab(name);
		Ui.Text(panel.transform, "Result", won ? "Victory" : "Defeat");
		// Every end panel, won or lost, gets Menu and NextFight; only won panels also get Replay.
		Ui.Button(panel.transform, "Menu", "Menu").onClick.AddListener(() => SceneSwitcher.SwitchScene(PeldaTia.Overseer.Scene.MainMenu));
		Ui.Button(panel.transform, "NextFight", "Fight").onClick.AddListener(PlayerDataManagerExtended.StartNextFight);
		if (won)
			Ui.Button(panel.transform, "Replay", "Replay").onClick.AddListener(PlayerDataManagerExtended.StartPreviousFightStory);
		return panel.transform;
	}

	// The pause panel stops the game while open; leaving a deathmatch asks to confirm first.
	private static Transform PausePanel(string name)
	{
		var panel = Ui.Prefab(name);
		// Both pause panels, "PausePanel" and "PauseBattleRoyal", are built by this method and so
		// are wired the same way.
		Ui.Set(panel.AddComponent<TimeScaleLimitContainer>(), "_timeScale", 0f);
		var resume = Ui.Button(panel.transform, "Resume", "Resume");
		// The Back handler belongs to a GamePauseBackBtn added to the resume button itself.
		resume.onClick.AddListener(resume.gameObject.AddComponent<GamePauseBackBtn>().Back);
		var leave = Ui.Button(panel.transform, "Leave", "Leave");
		var confirm = Ui.Button(panel.transform, "ConfirmLeave", "Leave and lose");
		confirm.gameObject.AddComponent<GamePauseLeaveDmConfirmBtn>();
		// The confirm button starts hidden; the leave button's GamePauseMenuBtn is then given
		// resume and leave to hide and confirm to show.
		confirm.gameObject.SetActive(false);
		var menu = leave.gameObject.AddComponent<GamePauseMenuBtn>();
		Ui.Set(menu, "_hideElements", new[] { resume.gameObject, leave.gameObject });
		Ui.Set(menu, "_showElements", new[] { confirm.gameObject });
		return panel.transform;
	}

	private static Transform LeagueRewardPanel()
	{
		var panel = Ui.Prefab("LeagueRewardPanel");
		var reward = panel.AddComponent<UiControllerPanelLeagueReward>();
		var rewards = Ui.Node("Rewards", panel.transform);
		Ui.Set(reward, "rewardPanel", rewards.transform);
		Ui.Set(reward, "rewardContainer", rewards.GetComponent<RectTransform>());
		Ui.Set(reward, "prefabReward", MainMenuScene.RewardElementPrefab());
		Ui.Set(reward, "openButton", Ui.Button(panel.transform, "Open", "Open"));
		Ui.Set(reward, "takeButton", Ui.Button(panel.transform, "Take", "Take"));
		var chest = Ui.Add<Image>(panel.transform, "Chest");
		Ui.Set(chest.gameObject.AddComponent<ShowRewardLeagueSprite>(), "spriteUsageTypes", SpriteUsageTypes.Box);
		Ui.Set(reward, "chestImage", chest);
		Ui.Set(reward, "chestShine", Ui.Node("Shine", panel.transform).transform);
		Ui.Set(reward, "leftBoxPosition", Ui.Node("LeftBox", panel.transform).transform);
		var star = Ui.Add<Image>(panel.transform, "Star");
		// The star starts inactive and carries the particle system handed over as its trail.
		star.gameObject.SetActive(false);
		Ui.Set(reward, "starImage", star);
		Ui.Set(reward, "starTrailParticle", star.gameObject.AddComponent<ParticleSystem>());
		return panel.transform;
	}

	// The revive dialog under its container; the gold store opens over the battle when gold is short.
	private static GameObject ReviveDialogPrefab()
	{
		var container = Ui.Prefab("ReviveDialog");
		// The dialog component sits on a "Dialog" child, not on the container that is returned.
		var dialogObject = Ui.Node("Dialog", container.transform);
		var dialog = dialogObject.AddComponent<ReviveCharacterDialog>();
		dialog.GoldCostText = Ui.Text(dialogObject.transform, "GoldCost");
		dialog.ForAdsButton = Ui.Button(dialogObject.transform, "ForAd", "Revive for an ad");
		dialog.ForAdsButton.onClick.AddListener(dialog.ForAd);
		Ui.Button(dialogObject.transform, "ForGold", "Revive for gold").onClick.AddListener(dialog.ForGold);
		Ui.Button(dialogObject.transform, "Refuse", "Give up").onClick.AddListener(dialog.OnRejected);
		// The store's GameObject is handed over as a prefab for the dialog.
		dialog.InAppManagerPrefab = MainMenuScene.InAppStore().gameObject;
		return container;
	}
}
