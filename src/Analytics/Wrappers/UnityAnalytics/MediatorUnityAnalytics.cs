using System.Collections.Generic;

namespace Analytics.Wrappers.UnityAnalytics
{
	/// <summary>
	/// Sends the game's analytics events through Unity Analytics.
	/// </summary>
	public static class MediatorUnityAnalytics
	{
		public static void SendEvent(string eventName, Dictionary<string, object> eventData = null)
		{
			UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
		}
	}
}
