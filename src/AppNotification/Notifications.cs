using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kinds of local reminder; the value is the id the OS knows the reminder by. GameData names it
/// without importing AppNotification.
/// </summary>
public enum NotificationType
{
	starterPackInApp = 1
}

namespace AppNotification
{
	/// <summary>
	/// One text a reminder of the type can show; Title and Text are localisation keys.
	/// </summary>
	[Serializable]
	public class TextDataNotification
	{
		public NotificationType Type;
		public string Title;
		public string Text;
	}

	/// <summary>
	/// A reminder waiting to be handed to the OS.
	/// </summary>
	public class RuntimeNotification
	{
		public NotificationType TypeId { get; set; }
		public DateTime DateTimeNotification { get; set; }
	}

	/// <summary>
	/// The reminder texts (Resources/NotificationTexts).
	/// </summary>
	public class NotificationTexts : ScriptableObject
	{
		private static NotificationTexts _instance;

		public List<TextDataNotification> Notifications = new List<TextDataNotification>();

		public static NotificationTexts Instance
		{
			get
			{
				if (_instance == null)
					_instance = Resources.Load<NotificationTexts>("NotificationTexts");
				return _instance;
			}
		}
	}
}
