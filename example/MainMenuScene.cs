// Host side: the MainMenu scene and its window prefabs, as the engine would load them.
using System;
using System.Collections;
using System.Linq;
using GladiatorMainMenu;
using PeldaTia;
using UiManager;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public partial class MainMenuScene
{
	public const string Name = "MainMenu";

	public MainMenuManager Manager;
	public GameObject Root;
	public Text Title;
	public Text Gold;
	public Text Glory;
	public GameObject BackButton;
	public GameObject MenuButton;
	public GameObject SettingsButton;
	public GameObject Admin;
	public RectTransform HomeWindow;
	public RectTransform ProfileWindow;
	public RectTransform SettingsWindow;
	public RectTransform ArenaWindow;
	public RectTransform TournamentWindow;
	public RectTransform SpecialOffersWindow;
	/// <summary>
	/// Created here, so the same two mixer group instances go both to AudioSetterOnStart in Build
	/// and to GladiatorMenuSetting in BuildWindows.
	/// </summary>
	public AudioMixerGroup Music = new AudioMixerGroup();
	public AudioMixerGroup Effects = new AudioMixerGroup();

	/// <summary>
	/// Whatever window the manager has on screen; Button below searches it.
	/// </summary>
	public RectTransform ActiveWindow
	{
		get { return Manager.ActiveWindow; }
	}

	// A named button of the window on screen.
	public Button Button(string name)
	{
		// First object with that exact name in the active window's subtree, inactive ones
		// included; null if that object has no Button.
		return FindIn<Button>(ActiveWindow, name);
	}

	public static MainMenuScene Build()
	{
		var scene = new MainMenuScene();
		RegisterModels();
		// Windows are built before the root, because the root's components are wired to
		// HomeWindow, ArenaWindow and the others.
		scene.BuildWindows();

		var root = scene.Root = Ui.Node(Name);
		// Root stays inactive until everything is wired, then activates at the end so components
		// wake fully set up.
		root.SetActive(false);
		root.AddComponent<Canvas>();
		var manager = scene.Manager = root.AddComponent<MainMenuManager>();
		var audio = root.AddComponent<AudioSetterOnStart>();
		Ui.Set(audio, "_musicMixer", scene.Music);
		Ui.Set(audio, "_effectMixer", scene.Effects);
		root.AddComponent<QualityAutoSetter>();
		root.AddComponent<NewVersionGame>();
		root.AddComponent<ShowRewardManager>();
		var remote = root.AddComponent<RemoteCatcher>();
		Ui.Set(remote, "mainPanel", scene.HomeWindow);
		Ui.Set(remote, "arenaPanel", scene.ArenaWindow);
		Ui.Set(remote, "tournamentPanel", scene.TournamentWindow);
		Ui.Set(remote, "achievementPanel", scene.ProfileWindow);
		Ui.Set(remote, "shopPanel", scene.ShopWindow);
		// The story panel reuses the home window, which holds the Fight button that starts the
		// next story fight.
		Ui.Set(remote, "storyPanel", scene.HomeWindow);

		var header = Ui.Node("Header", root.transform);
		scene.Title = Ui.Text(header.transform, "Title");
		var headerBack = Ui.Add<Image>(header.transform, "BackImage");
		// Gold and glory labels get their shower components; the energy bar's label is a plain
		// Text with nothing added.
		scene.Gold = Counter<CurrentGoldShower>(header.transform, HeaderElementType.Gold);
		scene.Glory = Counter<CurrentGloryShower>(header.transform, HeaderElementType.Glory);
		Counter<Text>(header.transform, HeaderElementType.EnergyBar);

		scene.BackButton = Ui.Button(root.transform, "BackButton").gameObject;
		scene.BackButton.AddComponent<KeyboardBackButton>();
		scene.MenuButton = Ui.Button(root.transform, "MenuButton").gameObject;
		scene.SettingsButton = Ui.Button(root.transform, "SettingsButton").gameObject;
		// Opens the settings window built in BuildWindows.
		Ui.Set(scene.SettingsButton.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", scene.SettingsWindow);

		Ui.Set(manager, "_defaultWindow", scene.HomeWindow);
		Ui.Set(manager, "_containerForWindow", Ui.Node("Windows", root.transform).transform);
		Ui.Set(manager, "_backButton", scene.BackButton);
		Ui.Set(manager, "_menuButton", scene.MenuButton);
		Ui.Set(manager, "_settingButton", scene.SettingsButton);
		Ui.Set(manager, "header", header.transform);
		Ui.Set(manager, "headerTitleText", scene.Title);
		Ui.Set(manager, "headerBackButtonImage", headerBack);
		// Four panel types paired with their window objects through the storage object that
		// Storage builds by reflection.
		Ui.Set(manager, "storage", Storage(
			Tuple.Create(UiManageablePanelType.MainMenu, scene.HomeWindow.gameObject),
			Tuple.Create(UiManageablePanelType.ProfileWindow, scene.ProfileWindow.gameObject),
			Tuple.Create(UiManageablePanelType.SpecialInAppsWindow, scene.SpecialOffersWindow.gameObject),
			Tuple.Create(UiManageablePanelType.StoreWindow, scene.ShopWindow.gameObject)));

		// BuildQuests reads HomeWindow and adds buttons to it, so it comes after BuildWindows.
		scene.BuildScenery(root.transform);
		scene.BuildQuests(root.transform);
		// The first-open gold offer is given the special offers window.
		Ui.Set(Ui.Node("FirstOpenOffer", root.transform).AddComponent<FirstOpenGoldPanel>(), "specPackPrefub", scene.SpecialOffersWindow.gameObject);
		scene.BuildSpecialPackOffers(root.transform);
		scene.BuildTutorial(root.transform);
		var admin = scene.Admin = Ui.Node("Admin", root.transform);
		admin.AddComponent<ShowForAdmin>();
		// A GoldChange with deltaValue 10000 and a StoryChange with deltaStory 1; the token text
		// below is given the RemoteCatcher created above.
		Ui.Set(Ui.Button(admin.transform, "AddGold").gameObject.AddComponent<GladiatorGlory.Admin.GoldChange>(), "deltaValue", 10000);
		Ui.Set(Ui.Button(admin.transform, "NextFight").gameObject.AddComponent<GladiatorGlory.Admin.StoryChange>(), "deltaStory", 1);
		Ui.Set(Ui.Text(admin.transform, "PushToken").gameObject.AddComponent<GladiatorGlory.Admin.ShowFirebaseToken>(), "remoteCatcher", remote);
		root.SetActive(true);
		return scene;
	}

	public static T FindIn<T>(Component parent, string name) where T : Component
	{
		// GetComponentsInChildren includes parent itself and, with true, inactive objects; the
		// search goes depth-first.
		foreach (var t in parent.GetComponentsInChildren<Transform>(true))
			if (t.name == name)
				return t.GetComponent<T>();
		return null;
	}

	private static Text Counter<T>(Transform header, HeaderElementType type) where T : Component
	{
		// Element names join the enum name and "Element", e.g. "GoldElement".
		var element = Ui.Button(header, type + "Element");
		Ui.Set(element.gameObject.AddComponent<HeaderElement>(), "type", type);
		var text = Ui.Text(element.transform, type.ToString());
		// When T is Text the label already is that component, so nothing more is added.
		if (typeof(T) != typeof(Text))
			text.gameObject.AddComponent<T>();
		return text;
	}

	private static object Storage(params Tuple<UiManageablePanelType, GameObject>[] panels)
	{
		// Found by name among non-public nested types; a missing type gives null, and the next
		// line then throws.
		var storageType = typeof(MainMenuManager).GetNestedType("UiManageablePanelStorage", System.Reflection.BindingFlags.NonPublic);
		// With default flags Pair must be a public nested type of the storage.
		var pairType = storageType.GetNestedType("Pair");
		var storage = Activator.CreateInstance(storageType);
		// "data" must be a public instance field holding a list.
		var data = (IList)storageType.GetField("data").GetValue(storage);
		foreach (var panel in panels)
			data.Add(Activator.CreateInstance(pairType, panel.Item1, panel.Item2));
		return storage;
	}

	private static HeaderElementsControl ShowHeader(GameObject window, params HeaderElementType[] elements)
	{
		var control = window.AddComponent<HeaderElementsControl>();
		// Appends, so a call with no types, as for settings, adds the control with an empty list.
		control.ElementsToShow.AddRange(elements);
		return control;
	}

	private void BuildWindows()
	{
		var offers = Ui.Prefab("SpecialInAppsWindow");
		var special = offers.AddComponent<SpecialInAppsWindow>();
		Ui.Set(special, "panelType", UiManageablePanelType.SpecialInAppsWindow);
		Ui.Set(special, "starterPackText", Ui.Text(offers.transform, "StarterHeading"));
		Ui.Set(special, "nonStarterPackText", Ui.Text(offers.transform, "SpecialHeading"));
		var elements = Ui.Get<IList>(special, "elements");
		// The list's element type, created below from a reward type and a transform.
		var touple = elements.GetType().GetGenericArguments()[0];
		var products = StarterPacks.Concat(SpecialPacks).ToArray();
		var types = (SpecialRewardType[])Enum.GetValues(typeof(SpecialRewardType));
		// Pairs the i-th SpecialRewardType with the i-th product, starter packs first; there must
		// be at least as many products as enum values or products[i] goes out of range.
		for (var i = 0; i < types.Length; i++)
		{
			var element = Ui.Node(types[i].ToString(), offers.transform).transform;
			Product(element, products[i]);
			elements.Add(Activator.CreateInstance(touple, types[i], element));
		}
		Ui.Button(offers.transform, "Close").onClick.AddListener(offers.AddComponent<InAppsManager>().Close);
		SpecialOffersWindow = offers.GetComponent<RectTransform>();
		// Order matters: InAppStoreWindow must be set before ArenaWindowPrefab reads it, and
		// ArenaWindow and TournamentWindow before the home window's locked buttons are wired
		// below.
		BuildStoreWindows();
		ArenaWindow = ArenaWindowPrefab();
		BuildBoosterWindows();
		BuildTournamentWindows();

		var settings = Ui.Prefab("SettingsWindow");
		var setting = settings.AddComponent<GladiatorMenuSetting>();
		setting.MusicMixer = Music;
		setting.EffectMixer = Effects;
		setting.SensitivitySlider = Ui.Add<Slider>(settings.transform, "Sensitivity");
		setting.CameraAngleSlider = Ui.Add<Slider>(settings.transform, "CameraAngle");
		setting.MusicToggle = Ui.Add<Toggle>(settings.transform, "Music");
		setting.MusicToggle.gameObject.AddComponent<Image>();
		setting.EffectsToggle = Ui.Add<Toggle>(settings.transform, "Effects");
		setting.EffectsToggle.gameObject.AddComponent<Image>();
		var quality = Ui.Add<QualityDropdown>(settings.transform, "Quality");
		quality.gameObject.AddComponent<Dropdown>().onValueChanged.AddListener(quality.ChangeValue);
		var withdraw = settings.AddComponent<GdprWithdraw>();
		Ui.Button(settings.transform, "Withdraw", "Withdraw consent").onClick.AddListener(withdraw.Withdraw);
		// Find looks up the Withdraw button just made, by name, among the settings window's direct
		// children.
		withdraw.HideIfNotGdpr = new[] { settings.transform.Find("Withdraw").gameObject };
		ShowHeader(settings);
		SettingsWindow = settings.GetComponent<RectTransform>();

		var character = Ui.Prefab("CharacterTab");
		var rename = character.AddComponent<RenamePanel>();
		var request = Ui.Node("RenameRequest", character.transform);
		request.SetActive(false);
		Ui.Set(rename, "renameRequestPanel", request.transform);
		Ui.Set(rename, "renameInputField", Ui.Add<InputField>(request.transform, "NameInput"));
		Ui.Set(rename, "renameRequestErrorText", Ui.Text(request.transform, "Error", "3 to 25 characters"));
		Ui.Set(rename, "displayNameText", Ui.Text(character.transform, "DisplayName"));
		Ui.Set(rename, "renameRequestButton1", Ui.Button(character.transform, "Rename"));
		Ui.Set(rename, "renameRequestButton2", Ui.Button(character.transform, "RenameIcon"));
		Ui.Set(rename, "renameConfirmButton", Ui.Button(request.transform, "Confirm"));
		Ui.Set(rename, "renameCancelButton", Ui.Button(request.transform, "Cancel"));
		Ui.Set(character.AddComponent<CharacterParamsWindow>(), "renamePanel", rename);
		var achievements = Ui.Prefab("AchievementsTab");

		var profile = Ui.Prefab("ProfileWindow");
		var profileWindow = profile.AddComponent<ProfileWindow>();
		Ui.Set(profileWindow, "panelType", UiManageablePanelType.ProfileWindow);
		// Tab 0 is the character tab, 1 the achievements tab; the tab buttons below carry the same
		// indexes.
		Ui.Set(profileWindow, "_windowsPrefubs", new[] { character.GetComponent<RectTransform>(), achievements.GetComponent<RectTransform>() });
		Ui.Set(profileWindow, "windowContainer", Ui.Node("Tab", profile.transform).transform);
		for (var i = 0; i < 2; i++)
			Ui.Button(profile.transform, "TabButton" + i).gameObject.AddComponent<ProfileWindowTabButton>().Index = i;
		ShowHeader(profile, HeaderElementType.Gold, HeaderElementType.Glory);
		ProfileWindow = profile.GetComponent<RectTransform>();

		var home = Ui.Prefab("MainMenuWindow");
		Ui.Set(Ui.Button(home.transform, "ProfileButton", "Profile").gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", ProfileWindow);
		Lock<LockModeButtonToArena>(home.transform, "ArenaButton", ArenaWindow);
		// Find looks up the child named "ArenaButton", the name Lock was just given, to add the
		// settings component to it.
		home.transform.Find("ArenaButton").gameObject.AddComponent<SetDmSettingsWindowBtn>();
		BuildStoryButton(home.transform);
		Lock<LockModeButtonToBattleRoyale>(home.transform, "TournamentButton", TournamentWindow);
		Ui.Text(home.transform, "Version").gameObject.AddComponent<AppVersionShower>();
		BuildHomeStoreButtons(home.transform);
		ShowHeader(home, HeaderElementType.Gold, HeaderElementType.Glory);
		HomeWindow = home.GetComponent<RectTransform>();
	}

	private static void Lock<T>(Transform parent, string name, RectTransform window) where T : Component
	{
		// Builds a named button, adds the lock component T and hands it the window and the
		// button's Image.
		var button = Ui.Button(parent, name);
		var locker = button.gameObject.AddComponent<T>();
		Ui.Set(locker, "primaryWindowPrefab", window);
		Ui.Set(locker, "imageToLock", button.GetComponent<Image>());
	}
}
