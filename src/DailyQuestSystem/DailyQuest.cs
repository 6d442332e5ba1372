using System;
using System.Collections.Generic;
using BattleGenerator;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;

namespace DailyQuestSystem
{
	/// <summary>
	/// The quest of the day: counts its kind of play from each finished battle down from the
	/// profile's amount, keeps what is left in the saved daily quest data, and at 0 marks the day's
	/// quest Completed and stops counting.
	/// </summary>
	public class DailyQuest
	{
		public static List<DailyQuest> activeDailyQuests = new List<DailyQuest>();

		public DailyQuest(DailyQuestProfile profile)
		{
			Profile = profile;
			ProgressLeft = profile.DailyQuestModel.Amount;
		}

		public DailyQuestProfile Profile { get; private set; }
		public int ProgressLeft { get; set; }

		public void Activate()
		{
			activeDailyQuests.Add(this);
			StaticBattleGenerator.OnFinish += OnFinish;
		}

		public void Destroy()
		{
			StaticBattleGenerator.OnFinish -= OnFinish;
			activeDailyQuests.Remove(this);
		}

		// How much the battle counts towards this quest.
		protected virtual int Count(BattleResult result)
		{
			return 0;
		}

		protected static bool IsStory(BattleResult result)
		{
			return result.StartParams.ResultHandler.GameProgress > 0;
		}

		protected static bool IsTournament(BattleResult result)
		{
			return result.StartParams.Type == BattleStartParamsType.BattleRoyal;
		}

		protected static bool IsArena(BattleResult result)
		{
			return !IsStory(result) && !IsTournament(result) && result.StartParams.Type != BattleStartParamsType.Tutorial;
		}

		private void OnFinish(BattleResult result)
		{
			var count = Count(result);
			if (count <= 0)
				return;
			ProgressLeft = Math.Max(ProgressLeft - count, 0);
			var data = PlayerDataManager.GetDailyQuestData();
			data.ProgressLeft = ProgressLeft;
			if (ProgressLeft == 0)
			{
				data.DailyQuestStatusType = DailyQuestStatusType.Completed;
				Destroy();
			}
			PlayerDataManager.SaveProgress();
		}
	}

	/// <summary>
	/// Counts a story fight won.
	/// </summary>
	public class WinStoryDailyQuest : DailyQuest
	{
		public WinStoryDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsStory(result) && result.IsPlayerAlive ? 1 : 0;
		}
	}

	/// <summary>
	/// Counts an arena fight won.
	/// </summary>
	public class WinArenaDailyQuest : DailyQuest
	{
		public WinArenaDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsArena(result) && result.IsPlayerAlive ? 1 : 0;
		}
	}

	/// <summary>
	/// Counts an arena fight in which the player killed every enemy.
	/// </summary>
	public class KillAllArenaDailyQuest : DailyQuest
	{
		public KillAllArenaDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsArena(result) && result.KillingCount >= result.StartParams.EnemiesCount ? 1 : 0;
		}
	}

	/// <summary>
	/// Counts a story fight finished, won or lost.
	/// </summary>
	public class FinishStoryDailyQuest : DailyQuest
	{
		public FinishStoryDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsStory(result) ? 1 : 0;
		}
	}

	/// <summary>
	/// Counts an arena fight finished, won or lost.
	/// </summary>
	public class FinishArenaDailyQuest : DailyQuest
	{
		public FinishArenaDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsArena(result) ? 1 : 0;
		}
	}

	/// <summary>
	/// Counts a tournament fight finished, won or lost.
	/// </summary>
	public class FinishTournamentDailyQuest : DailyQuest
	{
		public FinishTournamentDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsTournament(result) ? 1 : 0;
		}
	}

	/// <summary>
	/// Counts the player's kills in story fights.
	/// </summary>
	public class KillStoryDailyQuest : DailyQuest
	{
		public KillStoryDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsStory(result) ? result.KillingCount : 0;
		}
	}

	/// <summary>
	/// Counts the player's kills in arena fights.
	/// </summary>
	public class KillArenaDailyQuest : DailyQuest
	{
		public KillArenaDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsArena(result) ? result.KillingCount : 0;
		}
	}

	/// <summary>
	/// Counts the player's kills in tournament fights.
	/// </summary>
	public class KillTournamentDailyQuest : DailyQuest
	{
		public KillTournamentDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return IsTournament(result) ? result.KillingCount : 0;
		}
	}

	/// <summary>
	/// Counts the tournament tickets won in arena fights.
	/// </summary>
	public class GetTournamentCardDailyQuest : DailyQuest
	{
		public GetTournamentCardDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			return result.TournamentTicketCount;
		}
	}

	/// <summary>
	/// Counts the tournament points won in tournament fights.
	/// </summary>
	public class GetTournamentPointsDailyQuest : DailyQuest
	{
		public GetTournamentPointsDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			var royale = result as BattleRoyaleResult;
			return royale != null ? royale.newRating - royale.oldrating : 0;
		}
	}

	/// <summary>
	/// Counts the arena glory won: the rise of the player's glory over each arena fight.
	/// </summary>
	public class GetArenaPointsDailyQuest : DailyQuest
	{
		private int lastPoints = PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint;

		public GetArenaPointsDailyQuest(DailyQuestProfile profile) : base(profile)
		{
		}

		protected override int Count(BattleResult result)
		{
			if (!IsArena(result))
				return 0;
			var points = PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint;
			var won = points - lastPoints;
			lastPoints = points;
			return won;
		}
	}
}
