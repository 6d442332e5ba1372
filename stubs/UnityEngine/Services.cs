// Stand-ins for Unity's services: Purchasing (answers unpaid), Advertisements (a rewarded video is
// shown and reported finished) and Analytics (events are recorded, nothing is sent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class IAPButton : MonoBehaviour
	{
		public string productId;
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId = null)
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		// The video "plays" for one frame and then reports that it was watched to the end.
		public static void Show(string placementId, ShowOptions options)
		{
			isShowing = true;
			Engine.Post(() =>
			{
				isShowing = false;
				options?.resultCallback?.Invoke(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
			});
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> RecordedEvents =
			new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
		{
			RecordedEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}
}
