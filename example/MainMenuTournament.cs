// Host side: the main menu's tournament windows (the tournament list, a tournament's lobby with its
// tickets panel, the bonus cards and the held bonuses), the rating windows of tournaments and of
// the arena, and the reward window shown after a finished period, as the engine would load them.
using System.Collections;
using System.Linq;
using GladiatorMainMenu;
using PeldaTia;
using UnityEngine;
using UnityEngine.UI;

public partial class MainMenuScene
{
	/// <summary>
	/// Set by BuildTournamentWindows. LobbyPrefab reads BonusPanelWindow, BonusesWindow and
	/// RatingWindow, so those are filled in before the lobby.
	/// </summary>
	public RectTransform TournamentLobbyWindow;
	public RectTransform BonusPanelWindow;
	public RectTransform BonusesWindow;
	public RectTransform RatingWindow;
	public RectTransform ArenaRatingWindow;

	private void BuildTournamentWindows()
	{
		// Order matters here. The rating windows, bonus panel and bonuses are built before the
		// lobby, which reads them, and the lobby is built before the card, which takes it as
		// primaryWindowPrefab. ArenaWindow and InAppStoreWindow must already be set.
		RatingWindow = RatingWindowPrefab<RatingWindow>("RatingWindow");
		ArenaRatingWindow = RatingWindowPrefab<DeathMatchRatingWindow>("DeathMatchRatingWindow");
		// Adds a Rating button inside ArenaWindow that opens the arena rating.
		Ui.Set(Ui.Button(ArenaWindow, "Rating").gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", ArenaRatingWindow);
		BonusPanelWindow = BonusPanelPrefab();
		BonusesWindow = BonusWindowPrefab();
		TournamentLobbyWindow = LobbyPrefab();

		var card = Ui.Prefab("SelectTournamentCard");
		var view = card.AddComponent<SelectTournamentCard>();
		Ui.Set(view, "backgroundImage", card.AddComponent<Image>());
		Ui.Set(view, "textName", Ui.Text(card.transform, "Name"));
		Ui.Set(view, "startButton", Ui.Button(card.transform, "Open"));
		Ui.Set(view, "ratingUser", Ui.Text(card.transform, "Points"));
		Ui.Set(view, "timerText", Ui.Text(card.transform, "Timer"));
		Ui.Set(view, "sliderImage", Ui.Add<Image>(card.transform, "TimeBar"));
		Ui.Set(view, "primaryWindowPrefab", TournamentLobbyWindow);

		var window = Ui.Prefab("SelectTournamentWindow");
		var select = window.AddComponent<SelectTournamentWindow>();
		Ui.Set(select, "container", Ui.Node("Cards", window.transform).GetComponent<RectTransform>());
		// The same card view serves as both the normal card prefab and the full-equipment card
		// prefab.
		Ui.Set(select, "prefabSelectTournamentCard", view);
		Ui.Set(select, "prefabSelectTournamentCardFullEquip", view);
		ShowHeader(window, HeaderElementType.Gold);
		TournamentWindow = window.GetComponent<RectTransform>();

		var reward = Ui.Prefab("TournamentRewardWindow");
		var rewardWindow = reward.AddComponent<TournamentRewardWindow>();
		// Both excess lists are given empty arrays, so they hold no entries.
		Ui.Set(rewardWindow, "excessGraphics", new Image[0]);
		Ui.Set(rewardWindow, "excessGameObjects", new GameObject[0]);
		Ui.Set(rewardWindow, "completeAnimationButton", Ui.Button(reward.transform, "Skip"));
		Ui.Set(rewardWindow, "getButton", Ui.Button(reward.transform, "Get", "Get"));
		Ui.Set(rewardWindow, "rewardContainer1", Ui.Node("Rewards1", reward.transform).GetComponent<RectTransform>());
		Ui.Set(rewardWindow, "rewardContainer2", Ui.Node("Rewards2", reward.transform).GetComponent<RectTransform>());
		Ui.Set(rewardWindow, "rewardElementPrefab", RewardElementPrefab());
		Ui.Set(rewardWindow, "placeText", Ui.Text(reward.transform, "Place"));
		Ui.Set(rewardWindow, "descriptionText", Ui.Text(reward.transform, "Description"));
		// Unlike the models, this one is registered as the TournamentRewardWindow component rather
		// than its GameObject.
		EngineHost.RegisterPrefab("TournamentRewardWindow", rewardWindow);
	}

	// A tournament's lobby: the player's stats, points to the next bonus, the fight button, the
	// tickets panel, and the buttons to the held bonuses and the rating.
	private RectTransform LobbyPrefab()
	{
		var window = Ui.Prefab("BattleRoyaleWindow");
		var lobby = window.AddComponent<BattleRoyaleWindow>();
		Ui.Set(lobby, "toBattleButton", Ui.Button(window.transform, "ToBattle", "Fight"));
		Ui.Set(lobby, "arenaIcon", Ui.Add<Image>(window.transform, "Icon"));
		// Each string is both the text child's name and the lobby field it fills.
		foreach (var stat in new[] { "strengthText", "healthText", "enduranceText", "defenceText", "descriptionText", "bonusDounCountText" })
			Ui.Set(lobby, stat, Ui.Text(window.transform, stat));
		Ui.Set(lobby, "bigBlackLoaderPanel", Ui.Node("Loader", window.transform).GetComponent<RectTransform>());
		Ui.Set(lobby, "chooseBonusPanelPrefab", BonusPanelWindow);
		Ui.Text(window.transform, "TimeLeft").gameObject.AddComponent<DurationTournamentTimerText>();
		Ui.Set(Ui.Text(window.transform, "PlaceAndPoints").gameObject.AddComponent<PlaceAndPointsText>(), "locKey", "Tournament@placeandpoints");
		Ui.Set(Ui.Button(window.transform, "Bonuses").gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", BonusesWindow);
		var rating = Ui.Button(window.transform, "Rating");
		Ui.Set(rating.gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", RatingWindow);
		// The Rating button is disabled for Equippment tournaments only.
		Ui.Set(rating.gameObject.AddComponent<DisableElementByTournament>(), "disableTournamentType", new System.Collections.Generic.List<TournamentType> { TournamentType.Equippment });

		// The tickets panel starts hidden. Its cost is 500, shown through the single Cost text.
		var tickets = Ui.Node("MoreTickets", window.transform);
		tickets.SetActive(false);
		var panel = tickets.AddComponent<NotEnoughTicketsPanel>();
		Ui.Set(panel, "ticketCost", 500);
		Ui.Set(panel, "ticketCostTexts", new[] { Ui.Text(tickets.transform, "Cost") });
		Ui.Set(panel, "closeButton", Ui.Button(tickets.transform, "Close"));
		Ui.Set(panel, "buyGoldButton", Ui.Button(tickets.transform, "BuyGold", "Buy gold"));
		Ui.Set(panel, "buyTicketButton", Ui.Button(tickets.transform, "BuyTicket", "Buy a ticket"));
		var toArena = Ui.Button(tickets.transform, "ToArena", "Arena");
		// The ToArena button opens ArenaWindow through its own ShowMenuWindowBtn and is also
		// handed to the panel as toArenaButton.
		Ui.Set(toArena.gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", ArenaWindow);
		Ui.Set(panel, "toArenaButton", toArena);
		Ui.Set(panel, "gainForAdsButton", Ui.Button(tickets.transform, "TicketForAd", "A ticket for an ad"));
		// The Refill node is listed in hideOnFullEnergy.
		Ui.Set(panel, "hideOnFullEnergy", new[] { Ui.Node("Refill", tickets.transform).GetComponent<RectTransform>() });
		Ui.Set(panel, "prefabDeficitGold", InAppStoreWindow);
		Ui.Set(lobby, "moreTicketsPanel", tickets.GetComponent<RectTransform>());
		ShowHeader(window, HeaderElementType.Gold, HeaderElementType.EnergyBar);
		return window.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Builds one bonus card under parent with an image, text, amount background and amount. A
	/// Button is added as selectButton only when selectable is true, so the read-only cards in
	/// BonusWindow have none.
	/// </summary>
	private static BonusElementView BonusCard(Transform parent, string name, bool selectable)
	{
		var card = Ui.Node(name, parent);
		var view = card.AddComponent<BonusElementView>();
		Ui.Set(view, "bonusCardImage", card.AddComponent<Image>());
		Ui.Set(view, "bonusCardText", Ui.Text(card.transform, "Text"));
		Ui.Set(view, "amountBackImage", Ui.Add<Image>(card.transform, "AmountBack"));
		Ui.Set(view, "amountText", Ui.Text(card.transform, "Amount"));
		if (selectable)
			Ui.Set(view, "selectButton", card.AddComponent<Button>());
		return view;
	}

	// The pack of bonus cards owed: the first card free, the second and third for gold.
	private RectTransform BonusPanelPrefab()
	{
		var window = Ui.Prefab("BonusPanel");
		var panel = window.AddComponent<BonusPanel>();
		Ui.Set(panel, "selectionFramePrefab", Ui.Prefab("SelectionFrame").GetComponent<RectTransform>());
		Ui.Set(panel, "dificitGoldPanelPrefab", InAppStoreWindow);
		var cards = Ui.Node("Cards", window.transform).transform;
		// The three cards Card0 to Card2 are all selectable.
		Ui.Set(panel, "bonusElements", new System.Collections.Generic.List<BonusElementView>
		{
			BonusCard(cards, "Card0", true), BonusCard(cards, "Card1", true), BonusCard(cards, "Card2", true)
		});
		Ui.Set(panel, "backButton", Ui.Button(window.transform, "Close"));
		Ui.Set(panel, "takeBonusButton", Ui.Button(window.transform, "Take", "Take"));
		// The three gold panels go in the order Price4000, Price2000, Free.
		Ui.Set(panel, "bonusGoldPanels", new[] { "Price4000", "Price2000", "Free" }.Select(n => Ui.Node(n, window.transform).GetComponent<RectTransform>()).ToArray());
		ShowHeader(window, HeaderElementType.Gold);
		return window.GetComponent<RectTransform>();
	}

	// The bonuses held in this tournament, for the player and against the rivals, and their stats.
	private static RectTransform BonusWindowPrefab()
	{
		var window = Ui.Prefab("BonusWindow");
		var bonuses = window.AddComponent<BonusWindow>();
		// The card template lives inside its own BonusCard prefab and is not selectable.
		Ui.Set(bonuses, "bonusElementPrefab", BonusCard(Ui.Prefab("BonusCard").transform, "Card", false));
		Ui.Set(bonuses, "buffBonusesContainer", Ui.Node("Buffs", window.transform).GetComponent<RectTransform>());
		Ui.Set(bonuses, "debuffBonusesContainer", Ui.Node("Debuffs", window.transform).GetComponent<RectTransform>());
		var views = new System.Collections.Generic.List<BonusStatChangeView>();
		// One view is made for each pair of target and stat, so the count is twice the number of
		// StatType values. Each is named by joining the two, such as "Buff" followed by the stat
		// name, and all start inactive.
		foreach (TargetType target in new[] { TargetType.Buff, TargetType.Debuff })
			foreach (StatType stat in System.Enum.GetValues(typeof(StatType)))
			{
				var view = Ui.Add<BonusStatChangeView>(window.transform, target + "" + stat);
				Ui.Set(view, "statType", stat);
				Ui.Set(view, "targetType", target);
				// The amount text is a Text added to the view's own object.
				Ui.Set(view, "amountText", view.gameObject.AddComponent<Text>());
				view.gameObject.SetActive(false);
				views.Add(view);
			}
		Ui.Set(bonuses, "bonusStatChangeViews", views);
		ShowHeader(window);
		return window.GetComponent<RectTransform>();
	}

	// A rating window: the leaderboard with the player's own row, or the reward table by place.
	private static RectTransform RatingWindowPrefab<T>(string name) where T : Component
	{
		// Builds a leaderboard row template and a reward row template first, then the window of
		// type T holding a reward table and a leaderboard built from those templates.
		var row = Ui.Prefab("RatingRow");
		var element = row.AddComponent<TournamentRatingElement>();
		Ui.Set(element, "placeSpecialImage", Ui.Add<Image>(row.transform, "Medal"));
		Ui.Set(element, "backImage", row.AddComponent<Image>());
		Ui.Set(element, "placeText", Ui.Text(row.transform, "Place"));
		Ui.Set(element, "nickNameText", Ui.Text(row.transform, "Name"));
		Ui.Set(element, "statValueText", Ui.Text(row.transform, "Points"));

		var rewardRow = Ui.Prefab("RewardRow");
		var rewardElement = rewardRow.AddComponent<TournamentRewardElement>();
		Ui.Set(rewardElement, "rewardElementPrefab", RewardElementPrefab());
		Ui.Set(rewardElement, "rewardElementContainer", Ui.Node("Rewards", rewardRow.transform).GetComponent<RectTransform>());
		Ui.Set(rewardElement, "onePlaceBack", Ui.Node("OnePlace", rewardRow.transform).GetComponent<RectTransform>());
		Ui.Set(rewardElement, "onePlaceText", Ui.Text(rewardRow.transform, "OnePlaceText"));
		Ui.Set(rewardElement, "multiPlaceBack", Ui.Node("Places", rewardRow.transform).GetComponent<RectTransform>());
		Ui.Set(rewardElement, "multiPlaceText", Ui.Text(rewardRow.transform, "PlacesText"));

		var window = Ui.Prefab(name);
		var ratingWindow = window.AddComponent<T>();
		var rewards = Ui.Add<TournamentRewardPanel>(window.transform, "RewardTable");
		Ui.Set(rewards, "rewardElementPrefab", rewardElement);
		Ui.Set(rewards, "rewardElementContainer", rewards.GetComponent<RectTransform>());
		var rating = Ui.Add<TournamentRatingPanel>(window.transform, "Leaderboard");
		Ui.Set(rating, "loadingSpinner", Ui.Node("Spinner", rating.transform));
		Ui.Set(rating, "ratingElementPrefab", element);
		Ui.Set(rating, "ratingItemsContainer", Ui.Node("Rows", rating.transform).GetComponent<RectTransform>());
		// The player's own row is a copy of the row template, placed under the leaderboard but
		// outside Rows, and is handed over as playerRatingElement.
		var own = Object.Instantiate(element, rating.transform);
		own.name = "OwnRow";
		Ui.Set(rating, "playerRatingElement", own);
		Ui.Set(ratingWindow, "rewardPanel", rewards);
		Ui.Set(ratingWindow, "ratingPanel", rating);
		// The value returned by ShowHeader serves as the header setup for each panel: gold only
		// for rewards, and gold plus glory for the rating.
		Ui.Set(ratingWindow, "rewardPanelHeaderParams", ShowHeader(Ui.Node("RewardHeader", window.transform), HeaderElementType.Gold));
		Ui.Set(ratingWindow, "ratingPanelHeaderParams", ShowHeader(Ui.Node("RatingHeader", window.transform), HeaderElementType.Gold, HeaderElementType.Glory));
		Ui.Set(ratingWindow, "toRatingButton", Ui.Button(window.transform, "ToRating", "Rating"));
		Ui.Set(ratingWindow, "toRewardsButton", Ui.Button(window.transform, "ToRewards", "Rewards"));
		// The icon is added only when the component is a RatingWindow, as the tournament rating
		// built in BuildTournamentWindows is.
		if (ratingWindow is RatingWindow)
			Ui.Set(ratingWindow, "tournamentIcon", Ui.Add<Image>(window.transform, "Icon"));
		return window.GetComponent<RectTransform>();
	}
}
