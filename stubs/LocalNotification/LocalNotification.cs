// Stand-in for the Android local-notifications plug-in (LocalNotification): nothing is shown; it
// records what is scheduled and cancelled, for the host to read. The records are cleared when the
// engine is reset.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public class Action
	{
		public Action(string identifier, string title, MonoBehaviour handler)
		{
			Identifier = identifier;
			Title = title;
			Handler = handler;
		}

		public string Identifier { get; private set; }
		public string Title { get; private set; }
		public MonoBehaviour Handler { get; private set; }
	}

	// Host-side record (stand-in only): one SendNotification call.
	public sealed class Record
	{
		public int Id { get; internal set; }
		public TimeSpan Delay { get; internal set; }
		public string Title { get; internal set; }
		public string Message { get; internal set; }
	}

	private static readonly List<Record> sent = new List<Record>();
	private static readonly List<Record> scheduled = new List<Record>();
	private static readonly List<int> cancelled = new List<int>();

	static LocalNotification()
	{
		Engine.Resetting += () =>
		{
			sent.Clear();
			scheduled.Clear();
			cancelled.Clear();
		};
	}

	// Host-side view (stand-in only): every SendNotification call, in order.
	public static IReadOnlyList<Record> Sent
	{
		get { return sent.AsReadOnly(); }
	}

	// Host-side view (stand-in only): what is scheduled now (a send replaces the same id, a cancel removes it).
	public static IReadOnlyList<Record> Scheduled
	{
		get { return scheduled.AsReadOnly(); }
	}

	// Host-side view (stand-in only): every id given to CancelNotification, in order.
	public static IReadOnlyList<int> Cancelled
	{
		get { return cancelled.AsReadOnly(); }
	}

	public static int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
	{
		var record = new Record { Id = id, Delay = delay, Title = title, Message = message };
		sent.Add(record);
		scheduled.RemoveAll(r => r.Id == id);
		scheduled.Add(record);
		return id;
	}

	public static void CancelNotification(int id)
	{
		cancelled.Add(id);
		scheduled.RemoveAll(r => r.Id == id);
	}
}
