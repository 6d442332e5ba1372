/*
 * Feeds EventsSchedule tournament and arena JSON and moves the server clock by replacing
 * PlayerDataManager.GetServerTime. It then checks availability and countdowns at three moments,
 * with every time given in hours from a fixed UTC Now.
 */
using System;
using System.Collections.Generic;
using Game.Framework.Systems;
using PeldaTia.Framework.Systems;
using Xunit;

public class ScheduleTests : GameTest
{
	private static readonly DateTime Now = new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Unix seconds for Now plus the given hours, the form the schedule JSON uses; At(-1) is one
	/// hour before Now.
	/// </summary>
	private static long At(double hours)
	{
		return new DateTimeOffset(Now.AddHours(hours)).ToUnixTimeSeconds();
	}

	[Fact]
	public void TournamentAndArenaTimesComeFromTheServerClock()
	{
		var now = Now;
		// The lambda captures the local now, so the later assignments move the server clock
		// without setting GetServerTime again.
		PlayerDataManager.GetServerTime = () => now;
		Assert.True(PlayerDataManager.IsNeedLoadActualTournament());
		Assert.False(PlayerDataManager.IsTournamentAvailable());

		EventsSchedule.Load(new Dictionary<string, string>
		{
			{ EventsSchedule.TournamentsKey, "{\"Tournaments\":[{\"TournamentId\":4000,\"TournamentIndex\":100,\"LeaderBoardIndex\":3,\"StartTime\":" + At(-1) + ",\"EndTime\":" + At(23) + ",\"NextStartTime\":" + At(47) + "}]}" },
			{ EventsSchedule.ArenaKey, "{\"ArenaId\":4500,\"ArenaIndex\":8,\"StartTime\":" + At(2) + ",\"EndTime\":" + At(170) + "}" }
		});

		Assert.True(PlayerDataManager.IsTournamentAvailable());
		// The tournament runs from −1 h to +23 h, which leaves 23 h and makes a 24 h duration.
		Assert.Equal(23 * 3600, PlayerDataManager.AvailableTournamentTimeLeft());
		Assert.Equal(24, PlayerDataManager.AvailableTournament.DurationHours);
		Assert.Equal(100, PlayerDataManager.GetCurrentTournamentUser().IndexTournament);
		Assert.False(PlayerDataManager.IsNeedLoadActualTournament());
		Assert.False(PlayerDataManager.IsArenaAvailable());
		// The arena opens at +2 h, which is 7200 s away.
		Assert.Equal(2 * 3600, PlayerDataManager.NextArenaWillStartIn());
		Assert.Equal(8, PlayerDataManager.GetCurrentArenaProgressProperty().IndexArena);

		now = Now.AddHours(24);
		Assert.False(PlayerDataManager.IsTournamentAvailable());
		// At +24 h the tournament is over, and the next one starts at +47 h, 47 − 24 = 23 h later,
		// while the arena (+2 h to +170 h) is open.
		Assert.Equal(23 * 3600, PlayerDataManager.NextTournamentWillStartIn());
		Assert.True(PlayerDataManager.IsArenaAvailable());
		now = Now.AddHours(48);
		// At +48 h the clock is past NextStartTime, so a newer tournament must be loaded.
		Assert.True(PlayerDataManager.IsNeedLoadActualTournament());
	}
}
