/*
 * Exercises NotifyController's reminders and the LocalNotification schedule they are handed to. A
 * reminder set with a delay in seconds stays inside the game and becomes a local notification with
 * a localised title only when the app pauses. On the next start the loading scene cancels what was
 * sent. Focus changes alone neither send nor drop a reminder, and a cancel lasts across restarts.
 */
using System;
using UnityEngine;
using XLocalize;
using Xunit;

public class ReminderTests : GameTest
{
	[Fact]
	public void AReminderCanBeSetReadAndCancelled()
	{
		NotifyController.SetNotificationStatic(NotificationType.starterPackInApp, 3600);
		var reminder = NotifyController.GetNotificationStatic(NotificationType.starterPackInApp);
		// The range allows up to ten seconds between setting the reminder and reading it back.
		Assert.InRange((reminder.DateTimeNotification - DateTime.Now).TotalSeconds, 3590, 3600);

		NotifyController.CancelNotificationStatic(NotificationType.starterPackInApp);
		Assert.Null(NotifyController.GetNotificationStatic(NotificationType.starterPackInApp));
	}

	[Fact]
	public void PausingSchedulesTheReminderWithALocalisedTextAndTheNextStartTakesItBackUntilTheNextPause()
	{
		NotifyController.SetNotificationStatic(NotificationType.starterPackInApp, 3600);
		EngineHost.RunFrame();

		EngineHost.SetPaused(true);

		// Exactly one notification is sent, and its id is the numeric value of the reminder type,
		// which is how the later cancel finds it.
		var sent = Assert.Single(LocalNotification.Scheduled);
		Assert.Equal((int)NotificationType.starterPackInApp, sent.Id);
		Assert.Equal(XLocalization.Get("notify@starterPack@title"), sent.Title);
		Assert.StartsWith("Your gold", sent.Title);
		Assert.InRange(sent.Delay.TotalSeconds, 3590, 3600);

		Restart();
		// After a restart the loading scene cancels the sent notification and leaves the schedule
		// empty, yet the reminder itself survives and is sent again on the next pause.
		LoadingScene.Build();
		EngineHost.RunFrame();
		Assert.Contains((int)NotificationType.starterPackInApp, LocalNotification.Cancelled);
		Assert.Empty(LocalNotification.Scheduled);

		EngineHost.SetPaused(true);
		Assert.Equal((int)NotificationType.starterPackInApp, Assert.Single(LocalNotification.Scheduled).Id);
	}

	[Fact]
	public void AReminderOutlivesAFocusLossWithoutAPauseAndOnceCancelledDoesNotComeBack()
	{
		NotifyController.SetNotificationStatic(NotificationType.starterPackInApp, 3600);
		EngineHost.RunFrame();

		// A system dialog takes the focus and gives it back.
		EngineHost.SetFocus(false);
		EngineHost.SetFocus(true);
		Assert.NotNull(NotifyController.GetNotificationStatic(NotificationType.starterPackInApp));
		EngineHost.SetPaused(true);
		Assert.Equal((int)NotificationType.starterPackInApp, Assert.Single(LocalNotification.Scheduled).Id);

		EngineHost.SetPaused(false);
		EngineHost.SetFocus(true);
		NotifyController.CancelNotificationStatic(NotificationType.starterPackInApp);
		// A focus loss after the cancel must not restore the reminder, either now or after a
		// restart.
		EngineHost.SetFocus(false);
		EngineHost.SetFocus(true);
		Assert.Null(NotifyController.GetNotificationStatic(NotificationType.starterPackInApp));
		EngineHost.SetPaused(true);
		Assert.Empty(LocalNotification.Scheduled);

		Restart();
		LoadingScene.Build();
		EngineHost.RunFrame();
		EngineHost.SetPaused(true);
		Assert.Empty(LocalNotification.Scheduled);
	}
}
