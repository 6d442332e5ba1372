using System;
using PrilaVo.AdvertisingManager;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos through the ad network. The reward callback runs only for a video watched to
/// the end. Made on first use and kept across scenes.
/// </summary>
public class AdsManager : MonoBehaviour
{
	private const string GameId = "gladiator-ads";
	private static AdsManager _instance;

	public static AdsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("AdsManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AdsManager>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		Advertisement.Initialize(GameId);
	}

	public static bool IsInternetConection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static bool IsReadyRewardedVideoStatic(UnityPlacementIDs placement)
	{
		return Instance.IsReadyRewardedVideo(placement);
	}

	public bool IsReadyRewardedVideo(UnityPlacementIDs placement)
	{
		return Advertisement.IsReady(placement.ToString());
	}

	public void ShowRewardedVideo(Action onRewarded, UnityPlacementIDs placement)
	{
		Advertisement.Show(placement.ToString(), new ShowOptions
		{
			resultCallback = result =>
			{
				if (result == ShowResult.Finished)
					onRewarded?.Invoke();
			}
		});
	}
}

/// <summary>
/// Shows a rewarded video for a screen that may close before it ends: ClearEvent drops the
/// pending reward.
/// </summary>
public static class AdsEventAdapter
{
	private static Action _onRewarded;

	public static void ShowRewardedVideo(Action onRewarded, UnityPlacementIDs placement)
	{
		_onRewarded = onRewarded;
		AdsManager.Instance.ShowRewardedVideo(() =>
		{
			var reward = _onRewarded;
			_onRewarded = null;
			reward?.Invoke();
		}, placement);
	}

	public static void ClearEvent()
	{
		_onRewarded = null;
	}
}
