using UnityEngine;

/// <summary>
/// Starts sign-in and cloud save: connects CloudSaver the chosen way, then loads the player's data
/// and the title data. It ticks CloudSaver's timer every frame, so a login that never answers
/// times out.
/// </summary>
public class CloudSaverInitializer : MonoBehaviour
{
	public void StartSaverInitializer(CloudSaveType cloudSaveType)
	{
		CloudSaver.InitializeAndConnect(null, cloudSaveType, () => CloudSaver.LoadData(() => CloudSaver.LoadAppData(null)));
	}

	private void Update()
	{
		CloudSaver.Instance.Update(Time.unscaledDeltaTime);
	}
}
