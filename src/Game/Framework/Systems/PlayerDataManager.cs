using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Arenas;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Systems;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Framework.Systems
{
	/// <summary>
	/// The player's account and the game's data: story and leagues, boosters, currencies,
	/// tournaments and arena seasons on the server clock, skins, tutorials and daily quests. The
	/// account is kept as JSON in PlayerPrefs; SaveProgress writes it and raises OnChangeData.
	/// </summary>
	public static class PlayerDataManager
	{
		public const string AccountPrefsKey = "AccountModel";
		// The character profile every player fights with in tournaments.
		private const int MainPlayerCharacterId = 5000;

		private static AccountModel _account;
		private static AvailableTournamentModel _availableTournament;
		private static List<TournamentProgress> _enemies = new List<TournamentProgress>();

		public static event Action OnChangeData;

		// The server clock, set once the server has answered; until then the device's clock.
		public static Func<DateTime> GetServerTime;

		public static bool IsDataLoaded { get; set; }

		// Tournament fights started in this session.
		public static int CurrentTournamentFight { get; set; }

		public static DateTime ServerTime
		{
			get { return GetServerTime != null ? GetServerTime() : DateTime.UtcNow; }
		}

		private static long ServerSeconds
		{
			get { return new DateTimeOffset(DateTime.SpecifyKind(ServerTime, DateTimeKind.Utc)).ToUnixTimeSeconds(); }
		}

		public static AccountModel GetCurrentAccount()
		{
			if (_account == null)
			{
				var json = PlayerPrefs.GetString(AccountPrefsKey, null);
				_account = string.IsNullOrEmpty(json) ? new AccountModel() : JsonUtility.FromJson<AccountModel>(json);
			}
			return _account;
		}

		/// <summary>
		/// Takes an account loaded from the server as the player's own and keeps it.
		/// </summary>
		public static void SetCurrentAccount(AccountModel account)
		{
			_account = account;
			PlayerPrefs.SetString(AccountPrefsKey, JsonUtility.ToJson(account));
		}

		public static void SaveProgress()
		{
			PlayerPrefs.SetString(AccountPrefsKey, JsonUtility.ToJson(GetCurrentAccount()));
			OnChangeData?.Invoke();
		}

		// Story progress from saves made before the account existed only ever raises the account's.
		public static void SetStoryOldGameData(int progress)
		{
			if (progress > GetCurrentAccount().StoryProgress)
				GetCurrentAccount().StoryProgress = progress;
		}

		// Fights won after the main story continue the story progress past its last fight.
		public static void SetAfterStoryOldGameData(int progress)
		{
			if (progress >= 0)
				SetStoryOldGameData(GetMainStory().StoryModel.FightIds.Count + progress);
		}

		public static string CompressString(string text)
		{
			using (var output = new MemoryStream())
			{
				using (var gzip = new GZipStream(output, CompressionMode.Compress))
				{
					var bytes = Encoding.UTF8.GetBytes(text);
					gzip.Write(bytes, 0, bytes.Length);
				}
				return Convert.ToBase64String(output.ToArray());
			}
		}

		public static string DecompressString(string compressed)
		{
			using (var input = new MemoryStream(Convert.FromBase64String(compressed)))
			using (var gzip = new GZipStream(input, CompressionMode.Decompress))
			using (var reader = new StreamReader(gzip, Encoding.UTF8))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// Run every second once the server clock is known: drops the boosters that ran out.
		/// </summary>
		public static void CheckTimers()
		{
			var now = ServerSeconds;
			if (GetCurrentAccount().Boosters.RemoveAll(b => b.EndTime <= now) > 0)
				SaveProgress();
		}

		// ---- Story and leagues ----

		public static StoryProfile GetMainStory()
		{
			return EntityProfilesDb.GetProfiles<StoryProfile>().First();
		}

		// The index of the next story fight.
		public static int GetCurrentProgressStory()
		{
			return GetCurrentAccount().StoryProgress;
		}

		// The league the story fight at this index belongs to; the league count past the last one.
		public static int GetLeagueIndexByProgress(int progress)
		{
			var leagues = GetMainStory().StoryModel.Leagues;
			var end = 0;
			for (var i = 0; i < leagues.Count; i++)
			{
				end += leagues[i].StoryLeagueModel.FightCount;
				if (progress < end)
					return i;
			}
			return leagues.Count;
		}

		// Null past the last league.
		public static StoryLeagueProfile GetLeagueByProgress(int progress)
		{
			var leagues = GetMainStory().StoryModel.Leagues;
			var index = GetLeagueIndexByProgress(progress);
			return index < leagues.Count ? leagues[index] : null;
		}

		public static int GetCurrentLeagueCountFight()
		{
			var league = GetLeagueByProgress(GetCurrentProgressStory());
			return league != null ? league.StoryLeagueModel.FightCount : 0;
		}

		// The fights already won in the current league.
		public static int GetCurrentLeagueProgress()
		{
			var leagues = GetMainStory().StoryModel.Leagues;
			var index = GetLeagueIndexByProgress(GetCurrentProgressStory());
			return GetCurrentProgressStory() - leagues.Take(index).Sum(l => l.StoryLeagueModel.FightCount);
		}

		public static Color GetColorCurrentLeague()
		{
			return LeagueColor(GetCurrentProgressStory());
		}

		public static Color GetColorPrevLeague()
		{
			return LeagueColor(GetCurrentProgressStory() - 1);
		}

		// Past the last league the last league's colour stays.
		private static Color LeagueColor(int progress)
		{
			var league = GetLeagueByProgress(Math.Max(progress, 0)) ?? GetMainStory().StoryModel.Leagues.Last();
			return league.StoryLeagueModel.Color;
		}

		public static StoryLeagueProfile GetTutorialLeagueProfile()
		{
			return EntityProfilesDb.GetProfile(GetMainStory().StoryModel.TutorialLeagueId) as StoryLeagueProfile;
		}

		public static int GetTutorialCountFight()
		{
			return GetMainStory().StoryModel.TutorialFightIds.Count;
		}

		public static int GetTutorialProgressInLeague()
		{
			return GetMainStory().StoryModel.TutorialFightIds.Count(IsCompletedTutorial);
		}

		// ---- Boosters ----

		// The player's boosters of the type, in the order they were got; each is applied on top of
		// the one before.
		public static List<BoosterProperty> GetBoosterProperty(BoosterType boosterType)
		{
			return GetCurrentAccount().Boosters.Where(b => b.BoosterProfile.BoosterModel.BoosterType == boosterType).ToList();
		}

		public static void AddBooster(BoosterProfile boosterProfile, RewardSource rewardSource)
		{
			GetCurrentAccount().Boosters.Add(new BoosterProperty
			{
				BoosterId = boosterProfile.Id,
				RewardSource = rewardSource,
				EndTime = ServerSeconds + (long)(boosterProfile.BoosterModel.DurationHours * 3600)
			});
		}

		// The player's booster that came from one of the reward's boosters, or null.
		public static BoosterProperty GetFirstBoosterPropertyInReward(RewardProfile rewardProfile)
		{
			var ids = rewardProfile.RewardModel.BoosterIds;
			return GetCurrentAccount().Boosters.FirstOrDefault(b => ids.Contains(b.BoosterId));
		}

		// ---- Currencies ----

		public static void AddCurrency(Currency currency, int amount)
		{
			if (currency == Currency.Gold)
			{
				GameData.GetGameData().CurrentGold += amount;
				GameData.GetGameData().Save();
			}
			else
				GetCurrentAccount().AddAmountCurrency(currency, amount);
		}

		public static CurrencyProfile GetCurrencyProfile(Currency currency)
		{
			return EntityProfilesDb.GetProfiles<CurrencyProfile>().First(p => p.Currency == currency);
		}

		// ---- Tournaments ----

		public static List<AvailableTournamentModel> GetAllAvailableTournamentModels()
		{
			return EventsSchedule.Tournaments;
		}

		/// <summary>
		/// The tournament the player chose, else the first the server announced; with no
		/// announcement, the first tournament, never open.
		/// </summary>
		public static AvailableTournamentModel AvailableTournament
		{
			get
			{
				if (_availableTournament == null || !EventsSchedule.Tournaments.Contains(_availableTournament))
				{
					_availableTournament = EventsSchedule.Tournaments.FirstOrDefault()
						?? new AvailableTournamentModel { TournamentId = EntityProfilesDb.GetProfiles<TournamentSettingsProfile>().First().Id, TournamentIndex = -1 };
				}
				return _availableTournament;
			}
			set { _availableTournament = value; }
		}

		public static TournamentSettingsProfile GetProfileTournament()
		{
			return AvailableTournament.TournamentSettingsProfile;
		}

		public static CharacterProfile GetProfileMainPlayer()
		{
			return EntityProfilesDb.GetProfile(MainPlayerCharacterId) as CharacterProfile;
		}

		public static bool IsTournamentAvailable(AvailableTournamentModel tournament = null)
		{
			tournament = tournament ?? AvailableTournament;
			var now = ServerSeconds;
			return now >= tournament.StartTime && now < tournament.EndTime;
		}

		// Seconds until the tournament ends; zero or less once it has.
		public static double AvailableTournamentTimeLeft(AvailableTournamentModel tournament = null)
		{
			return (tournament ?? AvailableTournament).EndTime - ServerSeconds;
		}

		// Seconds until the tournament (or the next one) starts; zero or less when unknown.
		public static double NextTournamentWillStartIn(AvailableTournamentModel tournament = null)
		{
			tournament = tournament ?? AvailableTournament;
			return StartsIn(tournament.StartTime, tournament.NextStartTime);
		}

		private static double StartsIn(long start, long nextStart)
		{
			var now = ServerSeconds;
			return now < start ? start - now : nextStart - now;
		}

		// True while the server's announcement is missing or the current tournament is over.
		public static bool IsNeedLoadActualTournament()
		{
			return !EventsSchedule.Loaded || (AvailableTournamentTimeLeft() < 1 && NextTournamentWillStartIn() < 1);
		}

		/// <summary>
		/// The player's progress in the tournament's current period, made on first use with a full
		/// set of tickets.
		/// </summary>
		public static TournamentProgress GetCurrentTournamentUser(AvailableTournamentModel tournament = null)
		{
			tournament = tournament ?? AvailableTournament;
			var account = GetCurrentAccount();
			var progress = FindProgress(account, tournament);
			if (progress == null)
			{
				progress = new TournamentProgress
				{
					TournamentId = tournament.TournamentId,
					IndexTournament = tournament.TournamentIndex,
					LeaderBoardIndex = tournament.LeaderBoardIndex,
					CurrentEnergy = tournament.TournamentSettingsProfile.TournamentSettingsModel.EnergyMax,
					CharacterProfileId = MainPlayerCharacterId
				};
				account.TournamentProgresses.Add(progress);
			}
			return progress;
		}

		private static TournamentProgress FindProgress(AccountModel account, AvailableTournamentModel tournament)
		{
			return account.TournamentProgresses.Find(p => p.TournamentId == tournament.TournamentId && p.IndexTournament == tournament.TournamentIndex);
		}

		// A rival's progress in the current tournament period, or null.
		public static TournamentProgress GetProgressInCurrentTournament(AccountModel account)
		{
			return FindProgress(account, AvailableTournament);
		}

		// Tickets: beyond the tournament's maximum only when overMax is set.
		public static void AddTournamentEnergyUser(int amount = 1, bool overMax = false)
		{
			var user = GetCurrentTournamentUser();
			var max = GetProfileTournament().TournamentSettingsModel.EnergyMax;
			user.CurrentEnergy = overMax ? user.CurrentEnergy + amount : Math.Max(user.CurrentEnergy, Math.Min(user.CurrentEnergy + amount, max));
		}

		public static void RemoveTournamentEnergyUser(int amount)
		{
			var user = GetCurrentTournamentUser();
			user.CurrentEnergy = Math.Max(0, user.CurrentEnergy - amount);
		}

		// A pack of different bonuses drawn from the tournament's bonuses.
		public static List<TournamentBonusProfile> GenerateTournamentBonus(int count)
		{
			var pool = GetProfileTournament().TournamentSettingsModel.TournamentBonusesProfiles;
			var pack = new List<TournamentBonusProfile>();
			while (pack.Count < count && pool.Count > 0)
			{
				var pick = pool[Random.Range(0, pool.Count)];
				pool.Remove(pick);
				pack.Add(pick);
			}
			return pack;
		}

		public static void SetEnemyTournamentUser(List<TournamentProgress> enemies)
		{
			_enemies = enemies;
		}

		/// <summary>
		/// The rivals for a tournament fight, in a new list: the players loaded from the
		/// leaderboard, made up to five with the tournament's default fighters.
		/// </summary>
		public static void GetCurrentTournamentEnemy(Action<List<TournamentProgress>> onLoaded)
		{
			var enemies = new List<TournamentProgress>(_enemies);
			while (enemies.Count < 5)
			{
				enemies.Add(new TournamentProgress
				{
					CharacterProfile = GetProfileTournament().TournamentSettingsModel.DefaultTournamentCharacterProfile,
					DisplayName = "Gladiator#" + Random.Range(0, 100000)
				});
			}
			onLoaded(enemies);
		}

		// "1d 2h 3m", "2h 3m" or "mm:ss".
		public static string ConvertToString(int seconds)
		{
			var span = TimeSpan.FromSeconds(Math.Max(seconds, 0));
			if (span.TotalDays >= 1)
				return span.Days + XLocalization.Get("Tournament@time@day") + " " + span.Hours + XLocalization.Get("Tournament@time@hour") + " "
					+ span.Minutes + XLocalization.Get("Tournament@time@min");
			if (span.TotalHours >= 1)
				return span.Hours + XLocalization.Get("Tournament@time@hour") + " " + span.Minutes + XLocalization.Get("Tournament@time@min");
			return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
		}

		public static string ConvertNextTournamentTimeToString(int seconds)
		{
			return XLocalization.Get("Tournament@willstartsoon") + " " + ConvertToString(seconds);
		}

		// A reward to try the reward window with.
		public static RewardProfile GetTestReward()
		{
			return EntityProfilesDb.GetProfiles<RewardProfile>().First();
		}

		// ---- Arena seasons ----

		// The season the server announced; with no announcement, the first arena, never open.
		public static AvailableArenaModel AvailableArena
		{
			get
			{
				return EventsSchedule.Arena ?? (_defaultArena ?? (_defaultArena = new AvailableArenaModel
				{
					ArenaId = EntityProfilesDb.GetProfiles<ArenaSettingsProfile>().First().Id
				}));
			}
		}

		private static AvailableArenaModel _defaultArena;

		public static ArenaSettingsProfile GetProfileArena()
		{
			return AvailableArena.ArenaSettingsProfile;
		}

		public static bool IsArenaAvailable()
		{
			var now = ServerSeconds;
			return now >= AvailableArena.StartTime && now < AvailableArena.EndTime;
		}

		public static double NextArenaWillStartIn()
		{
			return StartsIn(AvailableArena.StartTime, AvailableArena.NextStartTime);
		}

		public static bool IsNeedLoadActualArena()
		{
			return !EventsSchedule.Loaded || (AvailableArena.EndTime - ServerSeconds < 1 && NextArenaWillStartIn() < 1);
		}

		// The player's glory in the current arena season, made on first use.
		public static ArenaProgressProperty GetCurrentArenaProgressProperty()
		{
			var arena = AvailableArena;
			var account = GetCurrentAccount();
			var progress = account.ArenaProgressProperties.Find(p => p.ArenaId == arena.ArenaId && p.IndexArena == arena.ArenaIndex);
			if (progress == null)
			{
				progress = new ArenaProgressProperty { ArenaId = arena.ArenaId, IndexArena = arena.ArenaIndex, LeaderBoardIndex = arena.LeaderBoardIndex };
				account.ArenaProgressProperties.Add(progress);
			}
			return progress;
		}

		// ---- Skins ----

		public static IEnumerable<SkinProfile> GetReskinShopProfiles(ReskinType reskinType)
		{
			return EntityProfilesDb.GetProfiles<SkinProfile>().Where(p => p.ReskinShopModel.ReskinType == reskinType);
		}

		private static AvailableReskin GetAvailableReskin(int skinId)
		{
			return GetCurrentAccount().AvailableReskins.Find(r => r.Id == skinId);
		}

		public static void AddAvailableReskin(int skinId, bool unlimited)
		{
			var owned = GetAvailableReskin(skinId);
			if (owned == null)
				GetCurrentAccount().AvailableReskins.Add(new AvailableReskin { Id = skinId, Unlimited = unlimited });
			else
				owned.Unlimited |= unlimited;
		}

		// Applying a limited skin uses it up; an unlimited one stays.
		public static void RemoveAvailableReskin(int skinId)
		{
			GetCurrentAccount().AvailableReskins.RemoveAll(r => r.Id == skinId && !r.Unlimited);
		}

		// The character's colour, or the colour of the armour or shield of that look.
		public static void SetReskinCharacter(AccountReskinModel reskin)
		{
			var reskins = GetCurrentAccount().Reskins;
			reskins.RemoveAll(r => r.ReskinType == reskin.ReskinType && (reskin.ReskinType == ReskinType.Character || r.TargetId == reskin.TargetId));
			reskins.Add(reskin);
		}

		public static AccountReskinModel GetReskinCharacter()
		{
			return GetCurrentAccount().Reskins.Find(r => r.ReskinType == ReskinType.Character);
		}

		public static AccountReskinModel GetReskinCloth(int appearance)
		{
			return GetCurrentAccount().Reskins.Find(r => r.ReskinType == ReskinType.Cloth && r.TargetId == appearance);
		}

		public static AccountReskinModel GetReskinShield(int appearance)
		{
			return GetCurrentAccount().Reskins.Find(r => r.ReskinType == ReskinType.Shield && r.TargetId == appearance);
		}

		// ---- Items, tutorials, daily quests ----

		// Whether the player owns the shop item of the item profile.
		public static bool IsPurchasingItem(int itemProfileId)
		{
			var profile = EntityProfilesDb.GetProfile(itemProfileId) as ItemProfileBase;
			return profile != null && ItemManagerAsset.GetInvetarRpgObject(ItemManagerAsset.Instance.AllItems[profile.ItemIndex]) != null;
		}

		public static bool IsCompletedTutorial(int tutorialId)
		{
			return GetCurrentAccount().CompletedTutorials.Contains(tutorialId);
		}

		public static void SetCompeletedTutorial(int tutorialId, bool completed)
		{
			var done = GetCurrentAccount().CompletedTutorials;
			done.Remove(tutorialId);
			if (completed)
				done.Add(tutorialId);
		}

		public static DailyQuestDataProperty GetDailyQuestData()
		{
			return GetCurrentAccount().DailyQuestData;
		}

		// A daily quest drawn at random.
		public static DailyQuestProfile GetDailyQuestProfile()
		{
			var quests = EntityProfilesDb.GetProfiles<DailyQuestProfile>();
			return quests[Random.Range(0, quests.Count)];
		}

		public static DailyQuestSettingProfile GetDailyQuestSettingProfile()
		{
			return EntityProfilesDb.GetProfiles<DailyQuestSettingProfile>().First();
		}
	}
}
