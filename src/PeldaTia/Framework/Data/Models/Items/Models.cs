/*
 * Holds the serializable data models that profile assets wrap, plus lookups that turn stored
 * profile ids into profiles through EntityProfilesDb. The reward, story, tournament and quest
 * models keep only ids and resolve them on each property read, so their lists are rebuilt on every
 * call. DailyQuestSettingModel maps one day counter onto the constellations and stars of the
 * astrology calendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;

namespace PeldaTia.Framework.Data.Models.Items
{
	[Serializable]
	public class EntityModel
	{
		public InfoProperty Info = new InfoProperty();
	}

	[Serializable]
	public class RewardModel
	{
		public RewardSource RewardSource;
		public List<CurrencyProperty> CurrencyReward = new List<CurrencyProperty>();
		public List<int> BoosterIds = new List<int>();
		// Indexes into ItemManagerAsset.AllItems.
		public List<int> ItemsIds = new List<int>();

		public List<BoosterProfile> BoosterProfiles
		{
			// The direct cast throws if an id belongs to a profile of another type, and an unknown
			// id leaves a null entry. The single-id properties use as and give null in both cases.
			get { return BoosterIds.Select(id => (BoosterProfile)EntityProfilesDb.GetProfile(id)).ToList(); }
		}
	}

	/// <summary>
	/// A booster scales a value (and may add to it) for as long as it lasts.
	/// </summary>
	[Serializable]
	public class BoosterModel
	{
		public BoosterType BoosterType;
		public float Multiplier = 1f;
		public float Addend;
		public float DurationHours = 24f;

		public float GetBoostValue(float value)
		{
			// Example: Multiplier 1.5 and Addend 2 turn 10 into 17. The defaults 1 and 0 leave a
			// value unchanged.
			return value * Multiplier + Addend;
		}
	}

	/// <summary>
	/// The story: its fights in order, grouped into leagues that end with a chest, the tutorial
	/// league and the reward after the last league.
	/// </summary>
	[Serializable]
	public class StoryModel
	{
		public List<int> FightIds = new List<int>();
		public List<int> LeagueIds = new List<int>();
		public int TutorialLeagueId;
		// The tutorial profiles of the tutorial league's fights.
		public List<int> TutorialFightIds = new List<int>();
		public int RewardId;

		public RewardProfile RewardProfile
		{
			get { return EntityProfilesDb.GetProfile(RewardId) as RewardProfile; }
		}

		public List<StoryLeagueProfile> Leagues
		{
			get { return LeagueIds.Select(id => (StoryLeagueProfile)EntityProfilesDb.GetProfile(id)).ToList(); }
		}

		public StoryFightProfile GetStoryFightProfileAt(int index)
		{
			// An index outside FightIds gives null instead of throwing, and so does a profile that
			// is not a story fight.
			return index >= 0 && index < FightIds.Count ? EntityProfilesDb.GetProfile(FightIds[index]) as StoryFightProfile : null;
		}

		public List<StoryFightProfile> GetAllStoryFight()
		{
			return FightIds.Select(id => (StoryFightProfile)EntityProfilesDb.GetProfile(id)).ToList();
		}
	}

	[Serializable]
	public class StoryLeagueModel
	{
		public int FightCount;
		public int RewardId;
		public Color Color = Color.white;

		public RewardProfile RewardProfile
		{
			get { return EntityProfilesDb.GetProfile(RewardId) as RewardProfile; }
		}
	}

	/// <summary>
	/// A story fight: a free-for-all when it has more than one deathmatch enemy, else a team fight.
	/// The fighters are indexes into RPGObjectsAsset.Npcs.
	/// </summary>
	[Serializable]
	public class StoryFightModel
	{
		public int ArenaNumber = 1;
		public int GoldReward;
		public List<int> EnemiesDeathMatch = new List<int>();
		public List<int> Allies = new List<int>();
		public List<int> EnemiesCommand = new List<int>();
	}

	[Serializable]
	public class EndFightReward
	{
		public int ForStartFight;
		public int ForKill;
		public int ForSurvival;
	}

	[Serializable]
	public class TournamentSettingsModel
	{
		public TournamentType TournamentType;
		public string LeaderBoardName;
		public int EnergyMax = 5;
		public Currency TournamentCurrency = Currency.SilverFight;
		public EndFightReward EndFightRewardForCurrency = new EndFightReward();
		public EndFightReward EndFightRewardForRating = new EndFightReward();
		public List<RatingRewardProperty> RatingRewardProperties = new List<RatingRewardProperty>();
		public List<int> TournamentBonusIds = new List<int>();
		public int DefaultCharacterId;
		// The item profiles (ItemProfileBase) the player must own to enter.
		public List<int> RequiredItemIds = new List<int>();

		public List<TournamentBonusProfile> TournamentBonusesProfiles
		{
			get { return TournamentBonusIds.Select(id => (TournamentBonusProfile)EntityProfilesDb.GetProfile(id)).ToList(); }
		}

		public CharacterProfile DefaultTournamentCharacterProfile
		{
			get { return EntityProfilesDb.GetProfile(DefaultCharacterId) as CharacterProfile; }
		}

		public RewardProfile GetRewardProfileByPosition(int place)
		{
			// Find returns the first matching range in list order, so overlapping ranges go to the
			// earlier entry, and a place in no range gives null. Example: with one entry for place
			// 1 alone and one for places 2 to 10, place 5 matches the second.
			var found = RatingRewardProperties.Find(r => r.Contains(place));
			return found != null ? found.RewardProfile : null;
		}
	}

	[Serializable]
	public class ArenaSettingsModel
	{
		public string LeaderBoardName;
		public List<RatingRewardProperty> RatingRewardProperties = new List<RatingRewardProperty>();

		public RewardProfile GetRewardProfileByPosition(int place)
		{
			var found = RatingRewardProperties.Find(r => r.Contains(place));
			// Follows the same first-match rule as the tournament lookup.
			return found != null ? found.RewardProfile : null;
		}
	}

	[Serializable]
	public class TournamentBonusModel
	{
		public TargetType TargetType;
		public StatType StatType;
		public float Amount;
	}

	/// <summary>
	/// A fighter's parameters and what it carries (indexes into RPGObjectsAsset, -1 for none).
	/// </summary>
	[Serializable]
	public class CharacterModel
	{
		public float Strength = 10f;
		public float Health = 10f;
		public float Endurance = 10f;
		public float PassiveSavingChance;
		public DZ_RPG_Engine.WeaponType WeaponType;
		public int Weapon = -1;
		public int Shield = -1;
		public int Cloth = -1;

		public float GetStatAmount(StatType statType)
		{
			switch (statType)
			{
				case StatType.Strength:
					return Strength;
				case StatType.Health:
					return Health;
				case StatType.Endurance:
					return Endurance;
				default:
					// PassiveSavingChance and any value outside the enum both fall to this branch.
					return PassiveSavingChance;
			}
		}
	}

	[Serializable]
	public class ReskinShopModel
	{
		public ReskinType ReskinType;
		public Currency Currency;
		public int Price;
		public Color CharacterColor = Color.white;
		public float ClothColor;
	}

	[Serializable]
	public class DailyQuestModel
	{
		public DailyQuestType DailyQuestType;
		public int Amount = 1;
	}

	[Serializable]
	public class TutorialModel
	{
		public List<TutorialStepProperty> TutorialSteps = new List<TutorialStepProperty>();
	}

	/// <summary>
	/// The astrology calendar: constellations one after another, one day per star. A progress day
	/// counts days from the first star of the first constellation.
	/// </summary>
	[Serializable]
	public class DailyQuestSettingModel
	{
		public List<int> ConstellationIds = new List<int>();

		public List<ConstellationProfile> ConstellationProfiles
		{
			get { return ConstellationIds.Select(id => (ConstellationProfile)EntityProfilesDb.GetProfile(id)).ToList(); }
		}

		public ConstellationProfile GetConstellationProfileByIndex(int index)
		{
			// An index outside ConstellationIds throws instead of returning null.
			return EntityProfilesDb.GetProfile(ConstellationIds[index]) as ConstellationProfile;
		}

		private int DaysIn(int constellation)
		{
			// Loads the constellation's profile on each call, so the loops below do a lookup for
			// every constellation they pass.
			return GetConstellationProfileByIndex(constellation).DayRewardIds.Count;
		}

		// Past the last constellation the calendar stays on the last one's last star.
		public int GetConstellationIndexByProgress(int progressDay)
		{
			// Subtracts each constellation's length until the day fits. Example: with lengths 7
			// and 5, day 9 is not below 7, which leaves 2, and 2 is below 5, so the index is 1.
			// Day 20 passes both (20, then 13, then 8) and falls out to the last index.
			for (var c = 0; c < ConstellationIds.Count; c++)
			{
				if (progressDay < DaysIn(c))
					return c;
				// After this subtraction, progressDay is an offset into the constellations still
				// ahead.
				progressDay -= DaysIn(c);
			}
			return ConstellationIds.Count - 1;
		}

		public int GetIndexInConstellationByProgress(int progressDay)
		{
			var c = GetConstellationIndexByProgress(progressDay);
			// Continuing the example, day 9 gives 9 - 7 = 2. Day 20 gives 13, which is clamped to
			// 4, the last of five stars.
			return Math.Min(progressDay - GetProgressByIndex(c, 0), DaysIn(c) - 1);
		}

		public int GetProgressByIndex(int constellation, int star)
		{
			// Works as the inverse of the two lookups above: constellation 1 and star 2 give 7 + 2
			// = 9.
			var day = star;
			for (var c = 0; c < constellation; c++)
				day += DaysIn(c);
			return day;
		}

		public RewardProfile GetDayRewardProfileByIndex(int constellation, int star)
		{
			// A star outside the constellation's DayRewardIds throws.
			return EntityProfilesDb.GetProfile(GetConstellationProfileByIndex(constellation).DayRewardIds[star]) as RewardProfile;
		}

		public RewardProfile GetDayRewardProfileByProgress(int progressDay)
		{
			// Combines both lookups, so a day past the calendar's end keeps giving the last star's
			// reward.
			return GetDayRewardProfileByIndex(GetConstellationIndexByProgress(progressDay), GetIndexInConstellationByProgress(progressDay));
		}

		public RewardProfile GetWeeklyRewardProfileByIndex(int constellation)
		{
			return EntityProfilesDb.GetProfile(GetConstellationProfileByIndex(constellation).WeeklyRewardId) as RewardProfile;
		}
	}
}
