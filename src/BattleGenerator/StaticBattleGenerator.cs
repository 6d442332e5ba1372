using System;
using UnityEngine.SceneManagement;

namespace BattleGenerator
{
	/// <summary>
	/// Starts a battle (keeps its parameters and loads its scene) and finishes it (awards the result
	/// through its handler and announces it).
	/// </summary>
	public static class StaticBattleGenerator
	{
		public static event Action<BattleResult> OnFinish;

		public static BattleStartParams CurrentBattleParams { get; private set; }
		public static BattleResult LastResult { get; private set; }
		public static int CurrentFragsCount { get; set; }
		public static int CurrentEnemiesCount { get; set; }

		public static void Start(BattleStartParams battleParams)
		{
			CurrentBattleParams = battleParams;
			CurrentFragsCount = 0;
			CurrentEnemiesCount = battleParams.EnemiesCount;
			// Each battle's revives start at half the win's gold, with the ad offered once.
			ReviveCharacterDialog.GoldCost = battleParams.ResultHandler.GoldForWin / 2;
			ReviveCharacterDialog.AdAvailible = true;
			ReviveCharacterDialog.ShowedCount = 0;
			SceneManager.LoadScene(battleParams.SceneName);
		}

		public static void Finish(BattleResult result)
		{
			CurrentBattleParams = result.StartParams;
			LastResult = result;
			result.StartParams.ResultHandler.Execute(result);
			OnFinish?.Invoke(result);
		}
	}
}
