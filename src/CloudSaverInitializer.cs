using UnityEngine;

/// <summary>
/// Starts sign-in and cloud save: connects CloudSaver the chosen way, then loads the player's data
/// and the title data. It ticks CloudSaver's timer every frame, so a login that never answers
/// times out. Once the player's data is loaded, or the sign-in failed and the device's data
/// stands, the gold that bought packs give by date is paid.
/// </summary>
public class CloudSaverInitializer : MonoBehaviour
{
	public void StartSaverInitializer(CloudSaveType cloudSaveType)
	{
		CloudSaver.InitializeAndConnect(null, cloudSaveType, () => CloudSaver.LoadData(() => { ExecuteRewardsOnCurrentDate(); CloudSaver.LoadAppData(null); }), exception => ExecuteRewardsOnCurrentDate());
	}

	private static void ExecuteRewardsOnCurrentDate()
	{
		var data = GameData.GetGameData();
		if (data.TryExecuteRewardsOnCurrentDate().Length > 0)
			data.Save();
	}

	private void Update()
	{
		CloudSaver.Instance.Update(Time.unscaledDeltaTime);
	}
}
