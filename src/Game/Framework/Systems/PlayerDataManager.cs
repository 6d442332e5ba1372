namespace Game.Framework.Systems
{
	/// <summary>
	/// The player's account and the game's data.
	/// </summary>
	public static class PlayerDataManager
	{
		// Story progress from saves made before the account existed.
		private static int _oldStoryProgress;
		private static int _oldAfterStoryProgress = -1;

		public static void SetStoryOldGameData(int progress)
		{
			_oldStoryProgress = progress;
		}

		public static void SetAfterStoryOldGameData(int progress)
		{
			_oldAfterStoryProgress = progress;
		}
	}
}
