// Stand-ins for Unity's services: Purchasing (answers unpaid), Advertisements (a rewarded video is
// shown and reported finished) and Analytics (events are recorded, nothing is sent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		PaymentDeclined,
		UserCancelled,
		Unknown
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
	}

	// The store stand-in: products come from Resources/IAPProductCatalog.json; a purchase goes
	// through only when the test has approved that product beforehand (PurchasingStandIn), else it
	// fails as declined. The result arrives on a later frame.
	public class IAPButton : MonoBehaviour
	{
		[Serializable]
		public class OnPurchaseCompletedEvent : Events.UnityEvent<Product> { }

		[Serializable]
		public class OnPurchaseFailedEvent : Events.UnityEvent<Product, PurchaseFailureReason> { }

		public string productId;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

		private void Start()
		{
			GetComponent<UI.Button>()?.onClick.AddListener(PurchaseProduct);
		}

		public void PurchaseProduct()
		{
			var product = PurchasingStandIn.Product(productId);
			Engine.Post(() =>
			{
				if (PurchasingStandIn.approved.Remove(productId))
					onPurchaseComplete.Invoke(product);
				else
					onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
			});
		}
	}

	// Host side of the store stand-in (not a Unity API).
	public static class PurchasingStandIn
	{
		internal static readonly List<string> approved = new List<string>();

		static PurchasingStandIn()
		{
			Engine.Resetting += approved.Clear;
		}

		// Only a test calls this: the next purchase of the product is paid.
		public static void Approve(string productId)
		{
			approved.Add(productId);
		}

		internal static Product Product(string productId)
		{
			var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
			var type = ProductType.Consumable;
			if (System.IO.File.Exists(file))
				foreach (var item in Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file))["products"])
					if ((string)item["id"] == productId)
						type = (ProductType)(int)item["type"];
			return new Product { definition = new ProductDefinition { id = productId, type = type } };
		}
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
