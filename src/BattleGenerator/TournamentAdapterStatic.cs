using Game.Framework.Systems;
using PeldaTia.Framework.Data.Profiles.Items;

namespace BattleGenerator
{
	/// <summary>
	/// The story's progress as battles see it: the next fight, its league, and winning it.
	/// </summary>
	public static class TournamentAdapterStatic
	{
		public static int GetCurrentBattleIndex()
		{
			return PlayerDataManager.GetCurrentProgressStory();
		}

		// The story fight that many fights after the next one.
		public static StoryFightProfile GetCurrentBattle(int offset)
		{
			return PlayerDataManager.GetMainStory().StoryModel.GetStoryFightProfileAt(GetCurrentBattleIndex() + offset);
		}

		// The 0-based league of the next fight.
		public static int GetCurrentLigaNum()
		{
			return PlayerDataManager.GetLeagueIndexByProgress(GetCurrentBattleIndex());
		}

		public static void IncreaseGameProgress(int progress)
		{
			PlayerDataManager.GetCurrentAccount().StoryProgress += progress;
			PlayerDataManager.SaveProgress();
			GameData.OnProgressChanged?.Invoke(PlayerDataManager.GetCurrentProgressStory());
		}
	}
}
