using System;
using System.Linq;
using DailyQuestSystem;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyQuestTests : BattleTest
{
	private DateTime _now = new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc);

	public DailyQuestTests()
	{
		SignedIn();
	}

	private void SignedIn()
	{
		PlayerDataManager.IsDataLoaded = true;
		PlayerDataManager.GetServerTime = () => _now;
	}

	private static DailyQuestDataProperty Data
	{
		get { return PlayerDataManager.GetDailyQuestData(); }
	}

	private static string Text(Transform window, string path)
	{
		return window.Find(path).GetComponent<Text>().text;
	}

	private static void Click(Transform window, string path)
	{
		EngineHost.Click(window.Find(path).gameObject);
		EngineHost.RunFrame();
	}

	private static Transform OpenAstrology(MainMenuScene menu)
	{
		EngineHost.Click(menu.Button("AstrologyButton"));
		EngineHost.RunFrames(2);
		return menu.ActiveWindow;
	}

	[Fact]
	public void OnTheFirstStartAQuestIsAssignedForADayAndRestoredAfterARestart()
	{
		Menu();
		var profile = (DailyQuestProfile)EntityProfilesDb.GetProfile(Data.QuestId);
		Assert.Equal(_now.AddDays(1), Data.DateTimeQuest);
		Assert.Equal(DailyQuestStatusType.Active, Data.DailyQuestStatusType);
		Assert.Equal(profile.DailyQuestModel.Amount, Data.ProgressLeft);
		Assert.Same(profile, DailyQuest.activeDailyQuests.Single().Profile);

		Data.ProgressLeft = 1;
		PlayerDataManager.SaveProgress();
		Restart();
		SignedIn();
		Menu();
		Assert.Equal(1, DailyQuest.activeDailyQuests.Single().ProgressLeft);
		Assert.Equal(profile.Id, DailyQuest.activeDailyQuests.Single().Profile.Id);
	}

	[Fact]
	public void TheQuestCountsFromBattlesIsPaidOnceAndTheNextDayBringsANewOne()
	{
		Data.QuestId = 8100;
		Data.ProgressLeft = 1;
		Data.DateTimeQuest = _now.AddHours(1);
		Data.DailyQuestStatusType = DailyQuestStatusType.Active;
		PlayerDataManager.SaveProgress();
		PlayerStats(100, 200);
		StoryFight(0);
		Assert.Equal(8100, DailyQuest.activeDailyQuests.Single().Profile.Id);
		Assert.True(Fight());
		Assert.Equal(DailyQuestStatusType.Completed, Data.DailyQuestStatusType);
		Assert.Equal(0, Data.ProgressLeft);
		Assert.Empty(DailyQuest.activeDailyQuests);

		EngineHost.Click(Panel("VictoryPanel").Find("Astrology").gameObject);
		EngineHost.RunFrames(3);
		var window = Scenes.Menu.ActiveWindow;
		Assert.Equal("Win a story fight", Text(window, "QuestTexts/descriptionText"));
		Click(window, "DayReward/Collect");
		DailyQuestController.instance.CollectDailyReward();
		Assert.Single(PlayerDataManager.GetCurrentAccount().Boosters, b => b.BoosterId == 2003);
		Assert.False(window.Find("DayReward/Collect").gameObject.activeSelf);
		Assert.Equal(1, Data.ProgressDay);

		_now = _now.AddDays(1).AddMinutes(1);
		EngineHost.RunSeconds(2f);
		Assert.Equal(DailyQuestStatusType.Active, Data.DailyQuestStatusType);
		Assert.Equal(_now.AddDays(1), Data.DateTimeQuest);
		Assert.Equal(Data.QuestId, DailyQuest.activeDailyQuests.Single().Profile.Id);
		Assert.Equal(1, Data.ProgressDay);
	}

	[Fact]
	public void TheCalendarShowsDaysAndConstellationsAndPaysTodayAndAFinishedWeekOnce()
	{
		Data.ProgressDay = 7;
		Data.QuestId = 8100;
		Data.DailyQuestStatusType = DailyQuestStatusType.Completed;
		Data.DateTimeQuest = _now.AddHours(1);
		PlayerDataManager.SaveProgress();
		var menu = Menu();
		var window = OpenAstrology(menu);
		Assert.Equal("Taurus", Text(window, "Constellation/Name"));
		Assert.Equal("Day 1", Text(window, "QuestTexts/dayText"));
		Assert.Equal("Win a story fight", Text(window, "QuestTexts/descriptionText"));
		Assert.Equal("Completed", Text(window, "QuestTexts/goalDescriptionText"));

		var taurus = window.Find("Constellation/Stars").GetChild(0);
		Click(window, "DayReward/Collect");
		Assert.Equal(8, Data.ProgressDay);
		Assert.Single(PlayerDataManager.GetCurrentAccount().Boosters);
		Assert.Equal("star_passed", taurus.Find("Star0/Fire").GetComponent<Image>().sprite.name);

		Click(window, "Constellation/Prev");
		Assert.Equal("Aries", Text(window, "Constellation/Name"));
		EngineHost.Click(window.Find("Constellation/Stars").GetChild(0).Find("Star3").gameObject);
		Assert.Equal("Day 4", Text(window, "QuestTexts/dayText"));
		Assert.Equal("Completed", Text(window, "QuestTexts/descriptionText"));
		Assert.False(window.Find("DayReward/Collect").gameObject.activeSelf);
		Click(window, "Constellation/Info");
		Assert.Equal("Complete every day of the constellation to get the weekly reward", Text(window, "ConstellationTexts/Goal"));
		Assert.Equal(2, window.Find("WeekReward/Rewards").childCount);
		Click(window, "WeekReward/Collect");
		Assert.Equal(2000, GameData.GetGameData().CurrentGold);
		Assert.Equal(10, PlayerDataManager.GetCurrentAccount().GetAmountCurrency(Currency.Gem));
		Assert.False(window.Find("WeekReward/Collect").gameObject.activeSelf);
		Assert.Equal("Completed", Text(window, "ConstellationTexts/Goal"));

		Restart();
		SignedIn();
		Assert.Equal(8, Data.ProgressDay);
		window = OpenAstrology(Menu());
		Click(window, "Constellation/Prev");
		Click(window, "Constellation/Info");
		Assert.False(window.Find("WeekReward/Collect").gameObject.activeSelf);
		Assert.Equal("Completed", Text(window, "ConstellationTexts/Goal"));
	}
}
