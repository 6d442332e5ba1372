// Host side: the main menu's shop, inventory, upgrade, skin and in-app store windows, and the
// models of the RPG objects, as the engine would load them from prefabs.
using System;
using System.Collections;
using System.Linq;
using AdapterRPGtoTPC;
using GladiatorMainMenu;
using PeldaTia;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class MainMenuScene
{
	/// <summary>
	/// Product ids of the three gold packs. InAppStore pairs them by index with the amounts 1000,
	/// 5000 and 15000, so this array must not be longer than that amount array, or gold[i] goes out
	/// of range.
	/// </summary>
	public static readonly string[] GoldPacks = { "com.gg.gold.small", "com.gg.gold.medium", "com.gg.gold.large" };
	/// <summary>
	/// InAppStore makes one IAP button per id here and wraps each one in its own StarterPackHider
	/// group.
	/// </summary>
	public static readonly string[] StarterPacks = { "com.lornemex.gg.start.pack.low", "com.lornemex.gg.start.pack.medium" };
	public static readonly string[] SpecialPacks = { "com.gg.special.1499", "com.gg.special.3790", "com.gg.special.7490" };

	/// <summary>
	/// These four windows are set by BuildStoreWindows. Other builders read them, so they stay null
	/// until it has run.
	/// </summary>
	public RectTransform ShopWindow;
	public RectTransform UpgradeWindow;
	public RectTransform SkinWindow;
	public RectTransform InAppStoreWindow;
	/// <summary>
	/// Set by BuildScenery, which also gives the controller its six named view transforms.
	/// </summary>
	public ArmoryMenuCameraController MenuCamera;
	public Transform Preview;

	// The models SpawnerRPGObjects puts into the scene; their materials have the skin properties.
	public static void RegisterModels()
	{
		// The Human model has a Character child holding a HelmetController, a body renderer whose
		// Skin material carries a colour, a cloth renderer whose material carries a hue value, and
		// a head node with a Rigidbody.
		var human = EngineHost.CreatePrefab("Human");
		var character = new GameObject("Character");
		character.transform.SetParent(human.transform);
		character.AddComponent<HelmetController>();
		Renderer<SkinnedMeshRenderer>(character.transform, "body", "_Color");
		Renderer<SkinnedMeshRenderer>(character.transform, "cloth", "_HueS");
		new GameObject("mixamorig:Head").transform.SetParent(character.transform);
		// The head is found again by the exact name just given to it, so the two strings must stay
		// identical.
		character.transform.Find("mixamorig:Head").gameObject.AddComponent<Rigidbody>();
		EngineHost.RegisterPrefab("RPG/Human", human);

		var weapon = EngineHost.CreatePrefab("Weapon");
		Renderer<MeshRenderer>(weapon.transform, "Model", "_HueS");
		// The weapon is kinematic and its collider is off, so as registered it is not moved by
		// physics and does not collide.
		weapon.AddComponent<Rigidbody>().isKinematic = true;
		weapon.AddComponent<BoxCollider>().enabled = false;
		EngineHost.RegisterPrefab("RPG/Weapon", weapon);
		// Cloth is registered bare, with no renderer or material, unlike the other three models.
		EngineHost.RegisterPrefab("RPG/Cloth", EngineHost.CreatePrefab("Cloth"));
		var helmet = EngineHost.CreatePrefab("Helmet");
		// The helmet's renderer sits on the prefab root itself, not on a child as Renderer<T>
		// would place it.
		helmet.AddComponent<MeshRenderer>().sharedMaterial = Material("_HueS");
		EngineHost.RegisterPrefab("RPG/Helmet", helmet);
	}

	/// <summary>
	/// Creates a child with the given name under parent, adds a renderer of type T and gives it a
	/// new material from Material. Each call builds its own material, so no two renderers share
	/// one.
	/// </summary>
	private static void Renderer<T>(Transform parent, string name, string property) where T : Renderer
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		go.AddComponent<T>().sharedMaterial = Material(property);
	}

	/// <summary>
	/// Builds a new material on the shader found under the name Skin. The property "_Color" is set
	/// to the colour (0.9, 0.8, 0.7), and any other name is set as a float 0, so Material("_HueS")
	/// yields _HueS = 0.
	/// </summary>
	private static Material Material(string property)
	{
		var material = new Material(Shader.Find("Skin"));
		if (property == "_Color")
			material.SetColor(property, new Color(0.9f, 0.8f, 0.7f));
		else
			material.SetFloat(property, 0f);
		return material;
	}

	/// <summary>
	/// Places the preview spawn point and the menu camera under root and keeps both in fields for
	/// later use.
	/// </summary>
	private void BuildScenery(Transform root)
	{
		var preview = new GameObject("Preview");
		preview.transform.SetParent(root);
		preview.AddComponent<PlayerSpawnPoint>();
		Preview = preview.transform;

		var camera = new GameObject("MenuCamera");
		camera.transform.SetParent(root);
		camera.AddComponent<Camera>();
		MenuCamera = camera.AddComponent<ArmoryMenuCameraController>();
		// Each view gets its own transform at x equal to its index. For example, armorView at
		// index 2 sits at (2, 1.5, -4). That transform is handed to the camera controller through
		// Ui.Set under the same name.
		var views = new[] { "startView", "charStatView", "armorView", "oneHandWeaponView", "twoHandWeaponView", "shieldView" };
		for (var i = 0; i < views.Length; i++)
		{
			var view = new GameObject(views[i]).transform;
			view.SetParent(root);
			view.position = new Vector3(i, 1.5f, -4f);
			Ui.Set(MenuCamera, views[i], view);
		}
	}

	/// <summary>
	/// The in-app store and skin windows must be built before the shop, because ShopWindowPrefab
	/// reads both fields into BuyBtnController and InventoryController. It also reads
	/// SpecialOffersWindow, which must already be set.
	/// </summary>
	private void BuildStoreWindows()
	{
		InAppStoreWindow = InAppStore();
		SkinWindow = SkinWindowPrefab();
		UpgradeWindow = UpgradeWindowPrefab();
		ShopWindow = ShopWindowPrefab();
	}

	/// <summary>
	/// Makes a button named after the product id, adds an IAPButton bound to that id and returns it
	/// so that callers can list it.
	/// </summary>
	private static IAPButton Product(Transform parent, string productId)
	{
		var button = Ui.Button(parent, productId).gameObject.AddComponent<IAPButton>();
		button.productId = productId;
		return button;
	}

	/// <summary>
	/// Builds one prefab that carries both an InAppsManager, for the gold packs, and a
	/// StarterPackHider, for the starter packs. New entries are appended to the lists those
	/// components already hold.
	/// </summary>
	public static RectTransform InAppStore()
	{
		var store = Ui.Prefab("InAppStoreWindow");
		var manager = store.AddComponent<InAppsManager>();
		// The list comes back as a non-generic IList, so entries can be added without naming its
		// element type here.
		var packs = Ui.Get<IList>(manager, "goldPacks");
		// Pack amounts by index: GoldPacks[0] gives 1000, [1] gives 5000 and [2] gives 15000.
		var gold = new[] { 1000, 5000, 15000 };
		for (var i = 0; i < GoldPacks.Length; i++)
		{
			Product(store.transform, GoldPacks[i]);
			packs.Add(new InAppsManager.GoldPack { productId = GoldPacks[i], gold = gold[i] });
		}
		var hider = store.AddComponent<StarterPackHider>();
		var groups = Ui.Get<IList>(hider, "starterPackItems");
		foreach (var id in StarterPacks)
		{
			// The group type is read from the list's generic argument and created with nonPublic
			// set to true, so a non-public constructor also works. Its packOfIAps list then
			// receives this id's single IAP button.
			var group = Activator.CreateInstance(groups.GetType().GetGenericArguments()[0], true);
			((IList)group.GetType().GetField("packOfIAps").GetValue(group)).Add(Product(store.transform, id));
			groups.Add(group);
		}
		Ui.Set(manager, "deficitText", Ui.Text(store.transform, "Deficit"));
		// Close on the store window is routed to the manager's Close.
		Ui.Button(store.transform, "Close").onClick.AddListener(manager.Close);
		return store.GetComponent<RectTransform>();
	}

	/// <summary>
	/// First builds one SkinItem template: an image, a button, and a ChangeSkinItemView with icon,
	/// price, owned and selected marks. It then builds the window that receives that template as
	/// its item prefab, along with a container, accept and buy buttons, and a cost panel.
	/// </summary>
	private RectTransform SkinWindowPrefab()
	{
		var item = Ui.Prefab("SkinItem");
		item.AddComponent<Image>();
		item.AddComponent<Button>();
		var view = item.AddComponent<ChangeSkinItemView>();
		Ui.Set(view, "icon", Ui.Add<Image>(item.transform, "Icon"));
		Ui.Set(view, "priceText", Ui.Text(item.transform, "Price"));
		Ui.Set(view, "ownedMark", Ui.Node("Owned", item.transform));
		Ui.Set(view, "selectedMark", Ui.Node("Selected", item.transform));

		var window = Ui.Prefab("ChangeSkinWindow");
		var skins = window.AddComponent<ChangeSkinWindow>();
		Ui.Set(skins, "changeSkinItemPrefab", view);
		Ui.Set(skins, "selectionFramePrefab", Ui.Prefab("SelectionFrame").GetComponent<RectTransform>());
		Ui.Set(skins, "skinItemsContainer", Ui.Node("Skins", window.transform).transform);
		Ui.Set(skins, "acceptSkinButton", Ui.Button(window.transform, "Accept"));
		Ui.Set(skins, "buySkinButton", Ui.Button(window.transform, "Buy"));
		// The cost text, deficit text and currency image are children of the Cost node handed over
		// as costPanel, so activating or hiding that node applies to all three.
		var cost = Ui.Node("Cost", window.transform);
		Ui.Set(skins, "costPanel", cost.transform);
		Ui.Set(skins, "costText", Ui.Text(cost.transform, "CostText"));
		Ui.Set(skins, "deficitText", Ui.Text(cost.transform, "DeficitText"));
		Ui.Set(skins, "currencyImage", Ui.Add<Image>(cost.transform, "Currency"));
		return window.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Builds one window holding a CharacterParamsCard, with a Total node for the pending total
	/// plus confirm and cancel, and a CharacterParamsInAppPanel with a gold panel. One clickable
	/// row follows for each of the three stats.
	/// </summary>
	private static RectTransform UpgradeWindowPrefab()
	{
		var window = Ui.Prefab("UpgradeWindow");
		var card = window.AddComponent<CharacterParamsCard>();
		var total = Ui.Node("Total", window.transform);
		Ui.Set(card, "_totalCard", total);
		Ui.Set(card, "_totalText", Ui.Text(total.transform, "TotalText"));
		Ui.Button(total.transform, "Confirm").onClick.AddListener(card.ConfirmPurchaseStat);
		Ui.Button(total.transform, "Cancel").onClick.AddListener(card.CancelPurchaseStat);
		var inApp = window.AddComponent<CharacterParamsInAppPanel>();
		var panel = Ui.Node("GoldPanel", window.transform);
		Ui.Set(inApp, "_inAppPanel", panel);
		Ui.Set(inApp, "_amountText", Ui.Text(panel.transform, "Amount"));
		foreach (var stat in new[] { "Health", "Strength", "Endurance" })
		{
			// The field name is derived from the stat: the first letter is lowered, then
			// "CounterText" is appended, so "Health" becomes "_healthCounterText". The counters
			// sit under the Total node, not on the row.
			Ui.Set(card, "_" + char.ToLower(stat[0]) + stat.Substring(1) + "CounterText", Ui.Text(total.transform, stat + "Counter"));
			var row = Ui.Button(window.transform, stat);
			var setting = row.gameObject.AddComponent<CharacterParamsSetting>();
			row.onClick.AddListener(setting.Click);
			// The stat name is parsed into the non-public nested enum ParamType. Enum.Parse
			// matches case-sensitively here, so each string must equal a member name exactly or
			// the call throws.
			Ui.Set(setting, "_type", Enum.Parse(typeof(CharacterParamsSetting).GetNestedType("ParamType", System.Reflection.BindingFlags.NonPublic), stat));
			Ui.Set(setting, "_value", Ui.Text(row.transform, "Value"));
			Ui.Set(setting, "_price", Ui.Text(row.transform, "Price"));
			Ui.Set(setting, "_buttonPlus", Ui.Node("Plus", row.transform));
			Ui.Set(setting, "_buttonMoney", Ui.Add<Image>(row.transform, "Money"));
			Ui.Set(setting, "_coinIcon", Ui.Node("Coin", row.transform));
			Ui.Set(setting, "_valueBack", Ui.Node("ValueBack", row.transform));
			Ui.Set(setting, "_atMaxText", Ui.Text(row.transform, "AtMax"));
		}
		return window.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Builds the shop in three stages: a tile template for a single item, then a shop tab with the
	/// item loader and a description area of buy, equip, reskin and stat-delta controls, then the
	/// window with six tab slots and a gold header.
	/// </summary>
	private RectTransform ShopWindowPrefab()
	{
		var tile = Ui.Prefab("ShopItem");
		tile.AddComponent<Image>();
		tile.AddComponent<Button>();
		var item = tile.AddComponent<BtnPurchaceItem>();
		Ui.Set(item, "_iconImage", Ui.Add<Image>(tile.transform, "Icon"));
		Ui.Set(item, "_name", Ui.Text(tile.transform, "Name"));
		Ui.Set(item, "_priceText", Ui.Text(tile.transform, "Price"));
		Ui.Set(item, "_selection", Ui.Node("Selection", tile.transform));
		// The string serves as both the child's name and the item field it fills. Each of the two
		// league images gets its own fresh set of five sprites.
		foreach (var liga in new[] { "_avalibleLiga", "_unavalibleLiga" })
		{
			var shower = Ui.Add<Image>(tile.transform, liga).gameObject.AddComponent<ShopItemLigaShower>();
			Ui.Set(shower, "_ligasSprites", LeagueSprites());
			Ui.Set(item, liga, shower);
		}

		var tab = Ui.Prefab("ShopTab");
		// The loader under Items is given the tile's BtnPurchaceItem as its _prefubForShop.
		Ui.Set(Ui.Node("Items", tab.transform).AddComponent<ShopV2ItemLoader>(), "_prefubForShop", item);
		var description = Ui.Node("Description", tab.transform);
		description.AddComponent<ShopItemDescription>();
		var buy = Ui.Button(description.transform, "Buy");
		// Both buy buttons carry a Price text with SelectedItemPrice, one for each payment path.
		Ui.Text(buy.transform, "Price").gameObject.AddComponent<SelectedItemPrice>();
		var buyGold = Ui.Button(description.transform, "BuyGold");
		Ui.Text(buyGold.transform, "Price").gameObject.AddComponent<SelectedItemPrice>();
		var blocked = Ui.Node("Blocked", description.transform);
		Ui.Set(Ui.Add<Image>(blocked.transform, "Liga").gameObject.AddComponent<SelectedItemLiga>(), "_ligasSprites", LeagueSprites());
		var equip = Ui.Button(description.transform, "Equip");
		var equipped = Ui.Node("Equipped", description.transform);
		var reskin = Ui.Button(description.transform, "Reskin");
		var buyer = description.AddComponent<BuyBtnController>();
		Ui.Set(buyer, "_buyBtn", buy);
		Ui.Set(buyer, "_buyGoldBtn", buyGold);
		// The gold-deficit path points at InAppStoreWindow, which must already be built.
		Ui.Set(buyer, "_prefubInapForDificitGold", InAppStoreWindow);
		var inventory = description.AddComponent<InventoryController>();
		Ui.Set(inventory, "_equipBtn", equip);
		Ui.Set(inventory, "reskinButton", reskin);
		Ui.Set(inventory, "repaintPanel", SkinWindow);
		var status = description.AddComponent<ShopShowObjByStatus>();
		// Each ShopShowObjByStatus field lists the objects tied to one status. The gold-enough
		// field and both tournament fields point at the plain Buy button, and the three deficit
		// fields point at BuyGold, so one button can appear in several lists.
		Ui.Set(status, "_showGoldEnouth", new[] { buy.gameObject });
		Ui.Set(status, "tournament", new[] { buy.gameObject });
		Ui.Set(status, "tournament2", new[] { buy.gameObject });
		Ui.Set(status, "_showGoldDificit", new[] { buyGold.gameObject });
		Ui.Set(status, "tournamentDif", new[] { buyGold.gameObject });
		Ui.Set(status, "tournament2Dif", new[] { buyGold.gameObject });
		Ui.Set(status, "_showBlocked", new[] { blocked });
		Ui.Set(status, "_canEquepe", new[] { equip.gameObject });
		Ui.Set(status, "_equeped", new[] { equipped });
		Ui.Set(status, "canBeReskinned", new[] { reskin.gameObject });
		// MainCharacteraramsDelta is added here with no fields set.
		var delta = description.AddComponent<MainCharacteraramsDelta>();
		foreach (var bar in new[] { "strength", "speed", "armor" })
		{
			var shower = Ui.Node(bar, description.transform).AddComponent<ShowerCharParamDelta>();
			Ui.Set(shower, "_saved", Ui.Add<Image>(shower.transform, "Saved"));
			Ui.Set(shower, "_current", Ui.Add<Image>(shower.transform, "Current"));
			Ui.Set(shower, "statText", Ui.Text(shower.transform, "Value"));
			// The bar names are parsed case-sensitively into CharParamTypes, so "strength",
			// "speed" and "armor" must match that enum's members exactly.
			Ui.Set(shower, "_paramType", Enum.Parse(typeof(ShowerCharParamDelta.CharParamTypes), bar));
		}

		var window = Ui.Prefab("ShopWindow");
		// The StoreWindow panel type set here is the "from" side of the transition that
		// BuildSpecialPackOffers adds.
		Ui.Set(window.AddComponent<UiManager.UiManageablePanel>(), "panelType", UiManageablePanelType.StoreWindow);
		var tabs = window.AddComponent<ShopV2TabPanel>();
		var shopTab = tab.GetComponent<RectTransform>();
		// There are six tab slots: 0 is special offers, 1 is the gold store, and 2 to 5 all reuse
		// the same shop tab. The loop below gives TabButton i the Index i, so its count of 6 must
		// match this array's length.
		Ui.Set(tabs, "_windowsPrefubs", new[] { SpecialOffersWindow, InAppStoreWindow, shopTab, shopTab, shopTab, shopTab });
		Ui.Set(tabs, "_windowPanel", Ui.Node("Tab", window.transform).transform);
		for (var i = 0; i < 6; i++)
		{
			Ui.Add<Image>(window.transform, "TabButton" + i).gameObject.AddComponent<ShopV2TabBtn>().Index = i;
		}
		var header = window.AddComponent<HeaderElementsControl>();
		header.ElementsToShow.Add(HeaderElementType.Gold);
		return window.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Each call builds a separate RewardElement template with an icon and an amount text. The home
	/// box panel, the tournament reward window and every rating window each get their own.
	/// </summary>
	public static RewardElement RewardElementPrefab()
	{
		var element = Ui.Prefab("RewardElement");
		var reward = element.AddComponent<RewardElement>();
		Ui.Set(reward, "icon", Ui.Add<Image>(element.transform, "Icon"));
		Ui.Set(reward, "amountText", Ui.Text(element.transform, "Amount"));
		return reward;
	}

	/// <summary>
	/// Returns a new array of five sprites named league_1 to league_5, in that order, on every
	/// call.
	/// </summary>
	private static Sprite[] LeagueSprites()
	{
		return Enumerable.Range(1, 5).Select(i => new Sprite { name = "league_" + i }).ToArray();
	}

	/// <summary>
	/// Both are set by BuildSpecialPackOffers and handed to its switcher.
	/// </summary>
	public GameObject SpecPackButton;
	public GameObject GameProgress;

	// Special packs are offered on leaving the shop, and by a button in place of the progress.
	private void BuildSpecialPackOffers(Transform root)
	{
		// The shower gets the special offers window and one transition entry, from StoreWindow to
		// MainMenu. That entry is created through the list's element type, the same way as the
		// starter pack groups.
		var shower = Ui.Node("SpecPackOffer", root).AddComponent<SpecPackShower>();
		Ui.Set(shower, "specPackWindowPrefab", SpecialOffersWindow);
		var transitions = Ui.Get<IList>(shower, "showOnTransitions");
		var transition = Activator.CreateInstance(transitions.GetType().GetGenericArguments()[0], true);
		Ui.Set(transition, "from", UiManageablePanelType.StoreWindow);
		Ui.Set(transition, "to", UiManageablePanelType.MainMenu);
		transitions.Add(transition);

		// One slot holds both the special pack button and the game progress text. The switcher is
		// told about both, and about the in-app store and shop panels, so ShopWindow must already
		// be built.
		var slot = Ui.Node("SpecPackSlot", root);
		SpecPackButton = Ui.Button(slot.transform, "SpecPackButton").gameObject;
		var show = SpecPackButton.AddComponent<BtnShowSpecPackes>();
		Ui.Set(show, "_specPackPrefub", SpecialOffersWindow.gameObject);
		Ui.Set(show, "_menuPanelPrefubToHide", InAppStoreWindow);
		GameProgress = Ui.Text(slot.transform, "GameProgress").gameObject;
		var switcher = slot.AddComponent<SpecPackElementSwitcher>();
		Ui.Set(switcher, "_specPack", SpecPackButton);
		Ui.Set(switcher, "_gameProgress", GameProgress);
		Ui.Set(switcher, "_panelsToShowSpecPack", new[] { InAppStoreWindow, ShopWindow });
	}

	/// <summary>
	/// The Shop, Upgrade and Gold buttons each open their window through ShowMenuWindowBtn. Because
	/// the window fields are read here, BuildStoreWindows must run first.
	/// </summary>
	private void BuildHomeStoreButtons(Transform home)
	{
		var shop = Ui.Button(home, "ShopButton", "Shop");
		Ui.Set(shop.gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", ShopWindow);
		var highlight = Ui.Node("Flash", shop.transform);
		// The flash node starts inactive, and its CanvasGroup becomes the flasher's highlight.
		highlight.SetActive(false);
		Ui.Set(shop.gameObject.AddComponent<ButtonFlasher>(), "highlight", highlight.AddComponent<CanvasGroup>());
		shop.gameObject.AddComponent<StoreFlashActivator>();
		Ui.Set(Ui.Button(home, "UpgradeButton", "Upgrade").gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", UpgradeWindow);
		Ui.Set(Ui.Button(home, "GoldButton", "Gold").gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", InAppStoreWindow);
		var skin = Ui.Button(home, "SkinButton", "Skin");
		// The skin button's ToSkinColorChangeButton receives the button itself and SkinWindow.
		var toSkin = skin.gameObject.AddComponent<ToSkinColorChangeButton>();
		Ui.Set(toSkin, "toSkinChangeButton", skin);
		Ui.Set(toSkin, "skinChangeWindow", SkinWindow);

		var box = Ui.Button(home, "NextBox").gameObject;
		var info = Ui.Node("BoxInfo", box.transform);
		var infoPanel = info.AddComponent<BoxInfoPanel>();
		Ui.Set(infoPanel, "rewardContainer", Ui.Node("Rewards", info.transform).transform);
		Ui.Set(infoPanel, "prefabReward", RewardElementPrefab());
		// A click on the box button is wired to call SetActive(true) on the BoxInfo node.
		EngineHost.Wire(box.GetComponent<Button>().onClick, info, "SetActive", true);
		Ui.Add<Image>(box.transform, "Box").gameObject.AddComponent<ShowBoxSprite>();
		// The Box image is found again by the name just given to it to set its sword image, so the
		// two strings must match.
		Ui.Set(box.transform.Find("Box").GetComponent<ShowBoxSprite>(), "sword", Ui.Add<Image>(box.transform, "Sword"));
		Ui.Text(box.transform, "FightsLeft").gameObject.AddComponent<ShowFightNextBox>();
	}
}
