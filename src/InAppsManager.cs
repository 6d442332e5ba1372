using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The in-app store window. While one is open it is Instance; opening and closing it raise
/// OnStartManager and OnEndManager. Its store buttons buy through the store; a paid purchase is
/// granted through GameData (packs) or as gold (gold packs), saved, and announced with the gold it
/// gave. difficitGold is the gold the player lacks for what sent them here, shown when
/// showDificitGoldMessage is set.
/// </summary>
public class InAppsManager : MonoBehaviour
{
	public static InAppsManager Instance { get; private set; }
	public static Action OnStartManager;
	public static Action OnEndManager;
	public static Action<int> OnEndPurchase;
	public static int difficitGold;
	public static bool showDificitGoldMessage;

	[SerializeField] private List<GoldPack> goldPacks = new List<GoldPack>();
	[SerializeField] private Text deficitText;

	private void Awake()
	{
		foreach (var button in GetComponentsInChildren<IAPButton>(true))
		{
			button.onPurchaseComplete.AddListener(OnPurchaseComplete);
			button.onPurchaseFailed.AddListener(OnPurchaseFailed);
		}
	}

	private void OnEnable()
	{
		Instance = this;
		if (deficitText != null)
		{
			deficitText.gameObject.SetActive(showDificitGoldMessage && difficitGold > 0);
			deficitText.text = difficitGold.ToString();
		}
		OnStartManager?.Invoke();
	}

	private void OnDisable()
	{
		if (Instance == this)
			Instance = null;
		difficitGold = 0;
		showDificitGoldMessage = false;
		OnEndManager?.Invoke();
	}

	// A store shown as the menu's window, or in one of its tabs, goes back to the window before it;
	// one opened over a window is destroyed.
	public void Close()
	{
		var menu = GladiatorMainMenu.MainMenuManager.Inst;
		if (menu != null && menu.ActiveWindow != null && transform.IsChildOf(menu.ActiveWindow))
			menu.ShowPrevWindow();
		else
			Destroy(gameObject);
	}

	private void OnPurchaseComplete(Product product)
	{
		var data = GameData.GetGameData();
		var goldBefore = data.CurrentGold;
		var id = product.definition.id;
		if (product.definition.type == ProductType.NonConsumable)
			data.AddComplitedNonConsameblePurchase(id);
		else
			data.AddCompletedConsumablePurchase(id);
		var pack = goldPacks.Find(p => p.productId == id);
		if (pack != null)
			data.CurrentGold += pack.gold;
		data.Save();
		OnEndPurchase?.Invoke(data.CurrentGold - goldBefore);
	}

	private void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("[InAppsManager] Purchase of " + product.definition.id + " failed: " + reason);
	}

	[Serializable]
	public class GoldPack
	{
		public string productId;
		public int gold;
	}
}
