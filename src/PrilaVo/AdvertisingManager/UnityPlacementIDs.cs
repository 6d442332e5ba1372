namespace PrilaVo.AdvertisingManager
{
	/// <summary>
	/// The rewarded-video placements; the name is the ad network's placement id.
	/// </summary>
	public enum UnityPlacementIDs
	{
		rewardedVideo,
		noMoneyDM,
		getBooster,
		recoveryAfterDeath,
		getBattlePass
	}
}
