// Host side: the quests and the astrology calendar as the engine would load them: the quest system
// that each scene holds (a quest per kind of play, its tracker on it), the daily quest controller,
// the quest list and astrology windows with their home buttons, and the constellation prefabs.
using System.Collections.Generic;
using System.Linq;
using AstrologyWindow;
using DailyQuestSystem;
using GladiatorMainMenu;
using QuestSystem;
using UnityEngine;
using UnityEngine.UI;

public partial class MainMenuScene
{
	/// <summary>
	/// One path serves both the registration of the astrology window and the load in
	/// BuildArenaQuests, so the two must stay equal.
	/// </summary>
	public const string AstrologyPath = "Astrology/AstrologyWindow";
	/// <summary>
	/// Each name becomes a constellation prefab registered under "Constellations/" plus the name.
	/// </summary>
	private static readonly string[] Constellations = { "Aries", "Taurus", "Gemini", "Cancer" };

	public RectTransform QuestWindow;
	public RectTransform AstrologyWindow;

	/// <summary>
	/// Reads HomeWindow, so BuildWindows must have run first; Build calls it before this.
	/// </summary>
	private void BuildQuests(Transform root)
	{
		BuildQuestSystem(root);
		Ui.Node("DailyQuests", root).AddComponent<DailyQuestController>();
		QuestWindow = QuestWindowPrefab();
		AstrologyWindow = AstrologyWindowPrefab();
		var home = HomeWindow.transform;
		var quests = Ui.Button(home, "QuestsButton", "Quests");
		// Opens the quest window built just above; the button also carries two flasher components
		// for its highlight group.
		Ui.Set(quests.gameObject.AddComponent<ShowMenuWindowBtn>(), "_windowPrefub", QuestWindow);
		Ui.Set(quests.gameObject.AddComponent<ButtonFlasher>(), "highlight", Ui.Add<CanvasGroup>(quests.transform, "Highlight"));
		quests.gameObject.AddComponent<QuestMenuButtonFlasher>();
		Ui.Set(Ui.Button(home, "AstrologyButton", "Astrology").gameObject.AddComponent<AstrologyButton>(), "astrologyPanel", AstrologyWindow);
	}

	// The battle scene's quests, and the victory panel's way to the astrology window.
	public static void BuildArenaQuests(Transform root, GameEndController end)
	{
		BuildQuestSystem(root);
		// When this load gives null the victory panel gets no astrology button, while the quests
		// are still built.
		var astrology = Resources.Load<RectTransform>(AstrologyPath);
		// The victory panel is the one BuildHud handed over, so BuildHud must run before this.
		var victory = Ui.Get<Transform>(end, "_vctrPanelPrefub");
		if (astrology != null)
			Ui.Set(Ui.Button(victory, "Astrology", "Astrology").gameObject.AddComponent<AstrologyCrossSceneButton>(), "preloadedPanels", new[] { astrology });
	}

	// The first quest, of the tutorial, is done at once; the fight quests come with it, the menu
	// quests once its reward is taken.
	private static void BuildQuestSystem(Transform root)
	{
		var system = Ui.Node("QuestSystem", root);
		// Inactive until every quest is added and the QuestSystem component is attached last, so
		// that component wakes with all quests already among its children.
		system.SetActive(false);
		// The tutorial quest has a single step with goal 1 paying 100 gold; its id "shield" is the
		// one every fight quest names as its condition.
		var shield = Quest<TutorialShieldProgressTracker>(system.transform, "shield", new[] { 1f }, 100);
		shield.IsTutorial = true;
		// Adds 20 to the item list of that single step's reward, besides its gold.
		shield.Data[0].Reward.items.Add(20);
		// Five steps at a 100 gold base pay 100, 200, 300, 400 and 500.
		Fight<CompleteBattlesProgressTracker>(system.transform, "battles", new[] { 1f, 5f, 20f, 50f, 100f }, 100);
		// Same tracker as "battles", but counting only wins.
		Fight<CompleteBattlesProgressTracker>(system.transform, "story", new[] { 3f, 10f, 30f }, 300).CountOnlyVictories = true;
		var arena = Fight<CompleteBattlesProgressTracker>(system.transform, "arena", new[] { 3f, 10f, 30f }, 300);
		// Counts only arena wins; these setters act on the tracker component that Fight returns.
		arena.Type = CompleteBattlesProgressTracker.CountType.OnlyArena;
		arena.CountOnlyVictories = true;
		Fight<KillEnemiesProgressTracker>(system.transform, "kills", new[] { 10f, 50f, 200f }, 200);
		Fight<KillAllEnemiesProgressTracker>(system.transform, "killall", new[] { 1f, 5f, 20f }, 300);
		Fight<SaveAllAlliesProgressTracker>(system.transform, "allies", new[] { 1f, 5f, 20f }, 300);
		Fight<DoDamageProgressTracker>(system.transform, "damage", new[] { 500f, 5000f, 50000f }, 200);
		Fight<BlockDamageProgressTracker>(system.transform, "block", new[] { 200f, 2000f, 20000f }, 200);
		Fight<WinAlmostDeadProgressTracker>(system.transform, "almostdead", new[] { 1f, 5f }, 500);
		Fight<ReviveProgressTracker>(system.transform, "revive", new[] { 1f, 10f, 50f }, 200);
		// Single-step quests pay their base gold once: 1000 here, 5000 for "game".
		Fight<RevivePerGameProgressTracker>(system.transform, "revive7", new[] { 1f }, 1000);
		Fight<CompleteGameProgressTracker>(system.transform, "game", new[] { 1f }, 5000);
		Fight<GloryProgressTracker>(system.transform, "glory", new[] { 30f, 100f, 250f }, 300);
		// Menu quests all use a 200 gold base and wait on the shield quest object itself rather
		// than its id.
		Menu<SpendMoneyProgressTracker>(system.transform, "spend", new[] { 1000f, 10000f, 100000f }, shield);
		Menu<BuyInappProgressTracker>(system.transform, "inapp", new[] { 1000f, 10000f }, shield);
		Menu<BuyAllItemsProgressTracker>(system.transform, "buyall", new[] { 1f }, shield);
		Menu<CharacterParameterTracker>(system.transform, "stats", new[] { 12f, 20f, 40f }, shield);
		system.AddComponent<QuestSystem.QuestSystem>();
		system.SetActive(true);
	}

	private static T Fight<T>(Transform system, string id, float[] goals, int gold) where T : ProgressTracker
	{
		var quest = Quest<T>(system, id, goals, gold);
		// Gates the quest on the one with id "shield" being finished; that string must match the
		// tutorial quest's id.
		quest.gameObject.AddComponent<QuestFinishedActivationCondition>().QuestIds.Add("shield");
		// Returns the tracker component, not the Quest, so callers can set CountOnlyVictories and
		// Type directly.
		return quest.GetComponent<T>();
	}

	private static void Menu<T>(Transform system, string id, float[] goals, Quest after) where T : ProgressTracker
	{
		// The gold base is fixed at 200, and the condition holds a reference to after.
		Quest<T>(system, id, goals, 200).gameObject.AddComponent<QuestCollectedActivationCondition>().Quest = after;
	}

	// A quest of a step per goal, each paying more gold than the one before.
	private static Quest Quest<T>(Transform system, string id, float[] goals, int gold) where T : ProgressTracker
	{
		// The quest object is named by its id and also stores that id.
		var quest = Ui.Add<Quest>(system, id);
		quest.ID = id;
		quest.Icon = new Sprite { name = "quest_" + id };
		// One step per goal in the order given; an empty goals array gives a quest with no steps.
		for (var i = 0; i < goals.Length; i++)
			quest.Data.Add(new QuestData { Title = "quest@" + id, Description = "quest@" + id + "@desc", FinishProgress = goals[i], Reward = new RewardItem { GoldAmount = gold * (i + 1) } });
		// The tracker of type T goes on the quest's own object.
		quest.gameObject.AddComponent<T>();
		return quest;
	}

	private static RectTransform QuestWindowPrefab()
	{
		var item = Ui.Prefab("QuestButton");
		item.AddComponent<Image>();
		item.AddComponent<Button>();
		var button = item.AddComponent<QuestButton>();
		button.Icon = Ui.Add<Image>(item.transform, "Icon");
		button.Title = Ui.Text(item.transform, "Title");
		button.Description = Ui.Text(item.transform, "Description");
		button.ProgressText = Ui.Text(item.transform, "Progress");
		button.ProgressBar = Ui.Add<Image>(item.transform, "Bar");
		// The Claim button serves both as RewardButton, by its GameObject, and as applyButton, by
		// its Button component.
		var claim = Ui.Button(item.transform, "Claim", "Claim");
		button.RewardButton = claim.gameObject;
		Ui.Set(button, "applyButton", claim);
		button.RewardBlock = Ui.Node("Reward", item.transform);
		// One amount text and one currency icon, each wrapped in a list.
		Ui.Set(button, "amountTexts", new List<Text> { Ui.Text(button.RewardBlock.transform, "Amount") });
		Ui.Set(button, "currencyIcons", new List<Image> { Ui.Add<Image>(button.RewardBlock.transform, "Currency") });
		// Five star images, Star0 to Star4.
		button.Stars = Enumerable.Range(0, 5).Select(i => Ui.Add<Image>(item.transform, "Star" + i)).ToArray();
		button.ActiveStar = new Sprite { name = "star_on" };
		button.InactiveStar = new Sprite { name = "star_off" };
		button.StarlessBackground = new Sprite { name = "quest_background" };
		button.CompletedIcon = Ui.Node("Done", item.transform);

		var window = Ui.Prefab("QuestWindow");
		// The list in the window gets the item's QuestButton as the prefab it copies.
		Ui.Add<QuestList>(window.transform, "List").ButtonPrefab = button;
		ShowHeader(window, HeaderElementType.Gold);
		return window.GetComponent<RectTransform>();
	}

	private static RectTransform AstrologyWindowPrefab()
	{
		// Each constellation gets seven star buttons indexed 0 to 6 and an aspect ratio of 1.5.
		for (var c = 0; c < Constellations.Length; c++)
		{
			var constellation = Ui.Prefab(Constellations[c]);
			constellation.AddComponent<AspectRatioFitter>().aspectRatio = 1.5f;
			for (var s = 0; s < 7; s++)
			{
				var star = Ui.Button(constellation.transform, "Star" + s).gameObject.AddComponent<StarButton>();
				star.index = s;
				Ui.Set(star, "starFireImage", Ui.Add<Image>(star.transform, "Fire"));
				Ui.Set(star, "passedSprite", new Sprite { name = "star_passed" });
				Ui.Set(star, "currentSprite", new Sprite { name = "star_current" });
			}
			// Registered only after all its stars are added.
			EngineHost.RegisterPrefab("Constellations/" + Constellations[c], constellation);
		}

		var window = Ui.Prefab("AstrologyWindow");
		var panel = window.AddComponent<AstrologyDescriptionPanel>();
		var sky = Ui.Add<ConstellationPanel>(window.transform, "Constellation");
		// StarFrame is a separate prefab handed over as the selection frame.
		Ui.Set(sky, "selectionFramePrefab", Ui.Prefab("StarFrame").GetComponent<RectTransform>());
		Ui.Set(sky, "prevButton", Ui.Button(sky.transform, "Prev"));
		Ui.Set(sky, "nextButton", Ui.Button(sky.transform, "Next"));
		Ui.Set(sky, "constellationNameText", Ui.Text(sky.transform, "Name"));
		Ui.Set(sky, "constellationInfoButton", Ui.Button(sky.transform, "Info"));
		Ui.Set(sky, "constellationContainer", Ui.Node("Stars", sky.transform).GetComponent<RectTransform>());
		Ui.Set(panel, "constellationPanel", sky);

		var skyTexts = Ui.Add<ConstellationTextsController>(window.transform, "ConstellationTexts");
		Ui.Set(skyTexts, "constellationNameText", Ui.Text(skyTexts.transform, "Name"));
		Ui.Set(skyTexts, "goalDescriptionText", Ui.Text(skyTexts.transform, "Goal"));
		Ui.Set(panel, "constellationTexts", skyTexts);

		var dayTexts = Ui.Add<QuestTextsController>(window.transform, "QuestTexts");
		foreach (var field in new[] { "astrologyText", "dayText", "descriptionText", "goalText", "goalDescriptionText" })
			Ui.Set(dayTexts, field, Ui.Text(dayTexts.transform, field));
		// Goal text colours: white while not done, green once done.
		Ui.Set(dayTexts, "goalNotCompletedColor", Color.white);
		Ui.Set(dayTexts, "goalCompletedColor", Color.green);
		Ui.Set(panel, "questTexts", dayTexts);

		var day = Ui.Add<DailyQuestRewardContainer>(window.transform, "DayReward");
		Ui.Set(day, "rewardText", Ui.Text(day.transform, "Reward"));
		Ui.Set(day, "rewardDescriptionText", Ui.Text(day.transform, "Description"));
		Ui.Set(day, "rewardIcon", Ui.Add<Image>(day.transform, "Icon"));
		Ui.Set(day, "collectDailyRewardButton", Ui.Button(day.transform, "Collect", "Collect"));
		Ui.Set(day, "completeQuestText", Ui.Text(day.transform, "CompleteQuest", "Complete the quest"));
		var timeLeft = Ui.Add<ActiveBoosterTimeLeftPanel>(day.transform, "BoosterTimeLeft");
		Ui.Set(timeLeft, "timeLeftText", Ui.Text(timeLeft.transform, "Time"));
		Ui.Set(day, "activeBoosterTimeLeftPanel", timeLeft);
		// The unknown-future panel is a child of the window, not of the day reward container.
		Ui.Set(day, "unknownFuturePanel", Ui.Node("Unknown", window.transform).GetComponent<RectTransform>());
		Ui.Set(panel, "dailyReward", day);

		// The reward element built here is the prefab the weekly container is given for its
		// rewards.
		var element = Ui.Prefab("RewardElement");
		var reward = element.AddComponent<RewardElement>();
		Ui.Set(reward, "icon", Ui.Add<Image>(element.transform, "Icon"));
		Ui.Set(reward, "amountText", Ui.Text(element.transform, "Amount"));
		var week = Ui.Add<WeeklyRewardContainer>(window.transform, "WeekReward");
		Ui.Set(week, "rewardElementPrefab", reward);
		Ui.Set(week, "rewardText", Ui.Text(week.transform, "Reward"));
		Ui.Set(week, "rewardContainer", Ui.Node("Rewards", week.transform).GetComponent<RectTransform>());
		Ui.Set(week, "collectWeeklyRewardButton", Ui.Button(week.transform, "Collect", "Collect"));
		Ui.Set(panel, "weeklyReward", week);
		ShowHeader(window, HeaderElementType.Gold);
		// Registered only after every part is wired, under the same path BuildArenaQuests loads
		// from.
		EngineHost.RegisterPrefab(AstrologyPath, window);
		return window.GetComponent<RectTransform>();
	}
}
