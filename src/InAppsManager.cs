using System;
using UnityEngine;

/// <summary>
/// The in-app store window. While one is open it is Instance; opening and closing it raise
/// OnStartManager and OnEndManager. difficitGold is the gold the player lacks for what sent them
/// here, shown when showDificitGoldMessage is set.
/// </summary>
public class InAppsManager : MonoBehaviour
{
	public static InAppsManager Instance { get; private set; }
	public static Action OnStartManager;
	public static Action OnEndManager;
	// The gold a finished purchase gave.
	public static Action<int> OnEndPurchase;
	public static int difficitGold;
	public static bool showDificitGoldMessage;

	private void OnEnable()
	{
		Instance = this;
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

	public void Close()
	{
		Destroy(gameObject);
	}
}
