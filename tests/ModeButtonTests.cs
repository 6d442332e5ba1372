using System;
using System.Collections.Generic;
using Game.Framework.Systems;
using PeldaTia.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeButtonTests : GameTest
{
	private static readonly DateTime Now = new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc);

	private static long At(double hours)
	{
		return new DateTimeOffset(Now.AddHours(hours)).ToUnixTimeSeconds();
	}

	private static string DialogText()
	{
		return GameObject.Find(MessagesManager.DialogName).transform.Find("Text").GetComponent<Text>().text;
	}

	[Fact]
	public void OfflineTheModeButtonsAskForTheInternet()
	{
		var menu = Menu();
		EngineHost.SetInternet(false);

		EngineHost.Click(menu.Button("ArenaButton"));

		Assert.Equal("This needs an internet connection. Check it and try again.", DialogText());
		Assert.Equal("Gladiator", menu.Title.text);
	}

	[Fact]
	public void AnOpenModeOpensItsWindowAndAClosedOneSaysWhenItOpens()
	{
		PlayerDataManager.GetServerTime = () => Now;
		EventsSchedule.Load(new Dictionary<string, string>
		{
			{ EventsSchedule.TournamentsKey, "{\"Tournaments\":[{\"TournamentId\":4000,\"StartTime\":" + At(-1) + ",\"EndTime\":" + At(23) + "}]}" },
			{ EventsSchedule.ArenaKey, "{\"ArenaId\":4500,\"StartTime\":" + At(26.5) + ",\"EndTime\":" + At(100) + "}" }
		});
		var menu = Menu();

		EngineHost.Click(menu.Button("ArenaButton"));
		Assert.Equal("The arena opens in 1d 2h 30m", DialogText());

		EngineHost.Click(menu.Button("TournamentButton"));
		EngineHost.RunFrame();
		Assert.Equal("Tournaments", menu.Title.text);
	}
}
