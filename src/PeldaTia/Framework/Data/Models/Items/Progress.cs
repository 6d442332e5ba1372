using System;
using System.Collections.Generic;
using System.Linq;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;

namespace PeldaTia.Framework.Data.Models.Items
{
	/// <summary>
	/// The player's account: everything saved besides GameData's character, items and gold. It is
	/// kept as JSON (locally and, compressed, on the server, where rivals read it).
	/// </summary>
	[Serializable]
	public class AccountModel
	{
		public int StoryProgress;
		public bool IsAdmin;
		public List<CurrencyProperty> Currencies = new List<CurrencyProperty>();
		public List<BoosterProperty> Boosters = new List<BoosterProperty>();
		public List<TournamentProgress> TournamentProgresses = new List<TournamentProgress>();
		public List<ArenaProgressProperty> ArenaProgressProperties = new List<ArenaProgressProperty>();
		public List<AvailableReskin> AvailableReskins = new List<AvailableReskin>();
		public List<AccountReskinModel> Reskins = new List<AccountReskinModel>();
		public List<int> CompletedTutorials = new List<int>();
		public DailyQuestDataProperty DailyQuestData = new DailyQuestDataProperty();

		public int GetAmountCurrency(Currency currency)
		{
			var found = Currencies.Find(c => c.Type == currency);
			return found != null ? found.Amount : 0;
		}

		public void AddAmountCurrency(Currency currency, int amount)
		{
			var found = Currencies.Find(c => c.Type == currency);
			if (found == null)
				Currencies.Add(found = new CurrencyProperty { Type = currency });
			found.Amount += amount;
		}

		public void RemoveCurrency(Currency currency, int amount)
		{
			AddAmountCurrency(currency, -amount);
		}

		public bool IsEnoughCurrency(Currency currency, int amount)
		{
			return GetAmountCurrency(currency) >= amount;
		}
	}

	/// <summary>
	/// A booster the player holds until EndTime (server time, Unix seconds).
	/// </summary>
	[Serializable]
	public class BoosterProperty
	{
		public int BoosterId;
		public RewardSource RewardSource;
		public long EndTime;

		public BoosterProfile BoosterProfile
		{
			get { return EntityProfilesDb.GetProfile(BoosterId) as BoosterProfile; }
		}
	}

	[Serializable]
	public class AvailableReskin
	{
		public int Id;
		// An unlimited skin stays after it is applied; a limited one is used up.
		public bool Unlimited;
	}

	/// <summary>
	/// A colour the player applied: to the character, or to the armour or shield of the look
	/// TargetId (-1 for none).
	/// </summary>
	[Serializable]
	public class AccountReskinModel
	{
		public ReskinType ReskinType;
		public Color CharacterColor = Color.white;
		public float ClothColor;
		public int TargetId = -1;

		public AccountReskinModel() { }

		public AccountReskinModel(ReskinShopModel model, int targetId)
		{
			ReskinType = model.ReskinType;
			CharacterColor = model.CharacterColor;
			ClothColor = model.ClothColor;
			TargetId = targetId;
		}
	}

	/// <summary>
	/// The player's daily quest and astrology calendar: the day reached, the quest of the day, its
	/// deadline and state, and the constellations whose weekly reward was taken.
	/// </summary>
	[Serializable]
	public class DailyQuestDataProperty
	{
		public int ProgressDay;
		public int QuestId = -1;
		public int ProgressLeft;
		public DailyQuestStatusType DailyQuestStatusType;
		[SerializeField] private long dateTimeQuest;
		[SerializeField] private List<int> receivedWeekly = new List<int>();

		public DateTime DateTimeQuest
		{
			get { return new DateTime(dateTimeQuest, DateTimeKind.Utc); }
			set { dateTimeQuest = value.Ticks; }
		}

		public bool IsRewardReceiveWeeklyByIndex(int constellationIndex)
		{
			return receivedWeekly.Contains(constellationIndex);
		}

		public void AddReceiveWeekly(int constellationIndex)
		{
			if (!receivedWeekly.Contains(constellationIndex))
				receivedWeekly.Add(constellationIndex);
		}
	}

	/// <summary>
	/// A player in one tournament period: points, tickets (energy), bonus packs owed, the bonuses
	/// held and the pack being picked from. Rivals' progress comes from their public account.
	/// </summary>
	[Serializable]
	public class TournamentProgress
	{
		public int TournamentId;
		public int IndexTournament;
		public int LeaderBoardIndex;
		public int CountPoint;
		public int CurrentEnergy;
		public int CountTakeBonusPack;
		public int CharacterProfileId;
		public List<int> BonusIds = new List<int>();
		public List<int> LastBonusPackIds = new List<int>();
		[NonSerialized] private string _displayName;

		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public CharacterProfile CharacterProfile
		{
			get { return EntityProfilesDb.GetProfile(CharacterProfileId) as CharacterProfile; }
			set { CharacterProfileId = value != null ? value.Id : 0; }
		}

		public TournamentSettingsProfile TournamentSettingsProfile
		{
			get { return EntityProfilesDb.GetProfile(TournamentId) as TournamentSettingsProfile; }
		}

		public List<TournamentBonusProfile> LastBonusPackProfiles
		{
			get { return LastBonusPackIds.Select(id => (TournamentBonusProfile)EntityProfilesDb.GetProfile(id)).ToList(); }
		}

		public void ClearLastBonusPack()
		{
			LastBonusPackIds.Clear();
		}

		public void SetLastBonusPack(List<TournamentBonusProfile> bonuses)
		{
			LastBonusPackIds = bonuses.Select(b => b.Id).ToList();
		}

		public void RemoveBonusFromLastPack(TournamentBonusProfile bonus)
		{
			LastBonusPackIds.Remove(bonus.Id);
		}

		public void AddTournamentBonus(TournamentBonusProfile bonus)
		{
			BonusIds.Add(bonus.Id);
		}

		/// <summary>
		/// The sum of the held bonuses for the stat and target; negative for penalties.
		/// </summary>
		public float GetBonusAmount(TargetType targetType, StatType statType)
		{
			return BonusIds.Select(id => EntityProfilesDb.GetProfile(id) as TournamentBonusProfile)
				.Where(b => b != null && b.TournamentBonusModel.TargetType == targetType && b.TournamentBonusModel.StatType == statType)
				.Sum(b => b.TournamentBonusModel.Amount);
		}
	}

	/// <summary>
	/// A tournament that runs now or next, as the title data gives it: its period (index),
	/// its leaderboard version and its times (server time, Unix seconds).
	/// </summary>
	[Serializable]
	public class AvailableTournamentModel
	{
		public int TournamentId;
		public int TournamentIndex;
		public int LeaderBoardIndex;
		public long StartTime;
		public long EndTime;
		public long NextStartTime;

		public TournamentSettingsProfile TournamentSettingsProfile
		{
			get { return EntityProfilesDb.GetProfile(TournamentId) as TournamentSettingsProfile; }
		}

		public int DurationHours
		{
			get { return (int)((EndTime - StartTime) / 3600); }
		}
	}
}
