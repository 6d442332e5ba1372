// Host side: the main menu's arena (deathmatch) window with its cards, the booster windows shown
// before a fight, and the home window's fight button, as the engine would load them.
using GGBoosters;
using GladiatorMainMenu;
using PeldaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class MainMenuScene
{
	/// <summary>
	/// Set by BuildBoosterWindows: the story window is built with the deathmatch flag off, the
	/// arena one with it on.
	/// </summary>
	public RectTransform StoryBoostersWindow;
	public RectTransform ArenaBoostersWindow;

	private RectTransform ArenaWindowPrefab()
	{
		var card = Ui.Prefab("DeathmatchCard");
		var view = card.AddComponent<DeathmatchCard>();
		// Each field name yields a Text child named without its underscores, so "_betText" becomes
		// "betText".
		foreach (var text in new[] { "_arenaTitleText", "_gloryText", "_winGloryText", "_loseGloryText", "_betText", "_rewardText", "_hintText" })
			Ui.Set(view, text, Ui.Text(card.transform, text.Trim('_')));
		Ui.Set(view, "_arenaImage", Ui.Add<Image>(card.transform, "ArenaImage"));
		Ui.Set(view, "_lockArenaImage", Ui.Add<Image>(card.transform, "LockImage"));
		var chains = Ui.Node("Chains", card.transform);
		// Three Rigidbody2D chain links go under the container that is handed over as the lock
		// animation.
		for (var i = 0; i < 3; i++)
			Ui.Add<Rigidbody2D>(chains.transform, "Chain" + i);
		Ui.Set(view, "_lockAnimContainer", chains);
		Ui.Set(view, "line", Ui.Node("Line", card.transform).GetComponent<RectTransform>());
		var drop = Ui.Node("EnergyDrop", card.transform);
		Ui.Set(view, "arenaEnergyDropPanel", drop.GetComponent<RectTransform>());
		Ui.Set(view, "arenaEnergyChanceDropText", Ui.Text(drop.transform, "Chance"));

		var window = Ui.Prefab("DeathmatchWindow");
		var settings = window.AddComponent<DMSettings>();
		// Cards go into the scroll view's content, which is also handed over as the card
		// container.
		var scroll = Ui.Add<ScrollRect>(window.transform, "Cards");
		scroll.content = Ui.Node("Content", scroll.transform).GetComponent<RectTransform>();
		var scroller = scroll.gameObject.AddComponent<DMScrollViewHelper>();
		Ui.Set(scroller, "_scrollRect", scroll);
		Ui.Set(scroller, "_scrollSpeed", 2f);
		Ui.Set(settings, "scroller", scroller);
		Ui.Set(settings, "_cardPrefab", view);
		Ui.Set(settings, "_cardContainer", scroll.content);
		Ui.Set(settings, "_backButton", Ui.Button(window.transform, "Back"));
		Ui.Set(settings, "startDmButton", Ui.Button(window.transform, "Start", "Fight"));
		var buy = Ui.Button(window.transform, "Buy", "Buy gold");
		// InAppStoreWindow is read here, so it must already be set when BuildWindows reaches
		// ArenaWindowPrefab.
		Ui.Set(buy.gameObject.AddComponent<BtnShowSpecPackes>(), "_specPackPrefub", InAppStoreWindow.gameObject);
		Ui.Set(settings, "buyButton", buy);
		Ui.Set(settings, "adsPassButton", Ui.Button(window.transform, "AdsPass", "Fight for an ad"));
		Ui.Set(settings, "_flagAnimator", Ui.Add<Animator>(window.transform, "Flag"));
		Ui.Set(settings, "_hint", Ui.Node("Hint", window.transform).GetComponent<RectTransform>());
		Ui.Set(settings, "_hintButton", Ui.Button(window.transform, "HintButton"));
		ShowHeader(window, HeaderElementType.Gold, HeaderElementType.Glory);
		return window.GetComponent<RectTransform>();
	}

	// The windows BoostersWindow loads from Resources: for a story fight and for an arena fight.
	private void BuildBoosterWindows()
	{
		StoryBoostersWindow = BoostersWindowPrefab("CanvasBoosters", false);
		ArenaBoostersWindow = BoostersWindowPrefab("CanvasBoostersArena", true);
		EngineHost.RegisterPrefab("Boosters/CanvasBoosters", StoryBoostersWindow);
		EngineHost.RegisterPrefab("Boosters/CanvasBoostersArena", ArenaBoostersWindow);
	}

	private RectTransform BoostersWindowPrefab(string name, bool deathmatch)
	{
		var window = Ui.Prefab(name);
		var boosters = window.AddComponent<BoostersWindow>();
		Ui.Set(boosters, "_deathmatch", deathmatch);
		// One booster button per type, named by the enum's ToString, so "attack" and "block".
		foreach (var type in new[] { BoostersTypes.attack, BoostersTypes.block })
		{
			var button = Ui.Button(window.transform, type.ToString());
			var booster = button.gameObject.AddComponent<BoosterBtn>();
			Ui.Set(booster, "_bType", type);
			// Each button holds three state groups as its children: need to buy, need gold and
			// completed.
			Ui.Set(booster, "_needBuyGroup", Ui.Node("NeedBuy", button.transform));
			Ui.Set(booster, "_needGoldGroup", Ui.Node("NeedGold", button.transform));
			Ui.Set(booster, "_completedGroup", Ui.Node("Completed", button.transform));
			Ui.Set(booster, "_inapsStore", InAppStoreWindow.gameObject);
			// The price label is a child of each booster button.
			Ui.Text(button.transform, "Price").gameObject.AddComponent<BoosterPriceText>();
		}
		Ui.Button(window.transform, "ForAds", "Both for an ad").gameObject.AddComponent<BoosterForAdsBtn>();
		Ui.Button(window.transform, "GoToFight", "Fight").onClick.AddListener(boosters.GoToFightInvoke);
		Ui.Button(window.transform, "Back").onClick.AddListener(boosters.OnClickBackButton);
		// The close panel starts hidden; its Leave button destroys the booster window.
		var close = Ui.Node("ClosePanel", window.transform);
		close.SetActive(false);
		Ui.Button(close.transform, "Leave", "Leave without the boosters").onClick.AddListener(boosters.DestroyWindow);
		Ui.Set(boosters, "_closePanel", close);
		ShowHeader(window, HeaderElementType.Gold);
		return window.GetComponent<RectTransform>();
	}

	// The home window's fight button.
	private static void BuildStoryButton(Transform home)
	{
		// Same handler as the end panels' NextFight button, so the home button and those panels
		// start the fight the same way.
		Ui.Button(home, "FightButton", "Fight").onClick.AddListener(PlayerDataManagerExtended.StartNextFight);
	}
}
