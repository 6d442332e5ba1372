/*
 * Grants rewards to the local player and starts story battles. Rewards arrive either as a JSON
 * list or from leaderboard places of finished tournaments and arenas. Each reward is pushed onto
 * the shared stackReward, and its profile is applied to currencies, boosters and items and then
 * saved. Story fights come from the main story's progress: the main character, raised by the owned
 * boosters, faces NPC enemies in either a death match or a two-team match.
 */
using System;
using System.Collections.Generic;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Systems;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDataManagerExtended : MonoBehaviour
{
    /// <summary>
    /// Every granted reward is pushed here, whether it came from JSON or from a leaderboard place,
    /// so the most recent one is on top.
    /// </summary>
    public static Stack<RewardPlayFab> stackReward = new Stack<RewardPlayFab>();

    /// <summary>
    /// Returns true only when the JSON parses and holds at least one reward; a null or empty
    /// string, or an empty list, returns false. Rewards are pushed and applied in list order. A
    /// reward whose profile cannot be resolved is still pushed but applies nothing.
    /// </summary>
    public static bool AddPlayerRewardPlayFab(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return false;
        }
        
        ListRewardPlayFab listRewardPlayFab = JsonUtility.FromJson<ListRewardPlayFab>(data);

        if (listRewardPlayFab == null)
        {
            return false;
        }

        bool result = false;

        foreach (RewardPlayFab reward in listRewardPlayFab.Rewards)
        {
            stackReward.Push(reward);
            ApplyRewardProfile(reward.RewardProfile);
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Adds every currency, booster and item in the profile, then saves the account progress and
    /// the game data once at the end. Gold goes to the game data, coins and gems to the current
    /// account. Returns false only for a null profile.
    /// </summary>
    public static bool ApplyRewardProfile(RewardProfile rewardProfile)
    {
        if (rewardProfile == null)
        {
            return false;
        }
        
        foreach (CurrencyProperty currencyReward in rewardProfile.RewardModel.CurrencyReward)
        {
            switch (currencyReward.Type)
            {
                case Currency.Gold:
                    GameData.GetGameData().CurrentGold += currencyReward.Amount;
                    break;
                case Currency.Coin:
                case Currency.Gem:
                    PlayerDataManager.GetCurrentAccount()
                        .AddAmountCurrency(currencyReward.Type, currencyReward.Amount);
                    break;
                // Glory, experience and percent amounts are accepted but change nothing here.
                case Currency.Glory:
                    break;
                case Currency.Expirence:
                    break;
                case Currency.Percent:
                    break;
                default:
                    // An unknown currency throws after the earlier entries have already been added
                    // and before anything is saved.
                    throw new ArgumentOutOfRangeException();
            }
        }

        foreach (BoosterProfile boosterProfile in rewardProfile.RewardModel.BoosterProfiles)
        {
            PlayerDataManager.AddBooster(boosterProfile, rewardProfile.RewardModel.RewardSource);
        }

        // Each id indexes ItemManagerAsset's AllItems, and a new RPG object generated from that
        // entry is stored as a purchased item, so a repeated id adds another item.
        foreach (int itemsId in rewardProfile.RewardModel.ItemsIds)
        {
            RPGGameObject item = ItemManagerAsset.GenerateRpgObject(ItemManagerAsset.Instance.AllItems[itemsId]);
            GameData.GetGameData().AddPurchasedItem(item);
        }
        
        PlayerDataManager.SaveProgress();
        GameData.GetGameData().Save();

        return true;
    }

    /// <summary>
    /// Grants a leaderboard reward for each finished tournament entry: one whose tournament (the
    /// announced one of its id, else the chosen one) runs another period, or has ended with the
    /// next not yet scheduled.
    /// </summary>
    public static void CheckRewardTournament()
    {
        List<TournamentProgress> progressList =
            PlayerDataManager.GetCurrentAccount().TournamentProgresses;
        for (int i = 0; i < progressList.Count; i++)
        {
            TournamentProgress tournamentProgress = progressList[i];
            // Only entries with index 7 or above, some points, a leaderboard version and a
            // tournament id are considered; all other entries stay in the list.
            if (tournamentProgress.IndexTournament >= 7 && tournamentProgress.CountPoint > 0 &&
                tournamentProgress.LeaderBoardIndex > 0 && tournamentProgress.TournamentId > 0)
            {
                // A tournament id with no matching model falls back to the currently available
                // tournament.
                AvailableTournamentModel tournament = PlayerDataManager.GetAllAvailableTournamentModels()
                    .Find(t => t.TournamentId == tournamentProgress.TournamentId) ?? PlayerDataManager.AvailableTournament;
                // && binds tighter than ||, so an entry qualifies if its index differs from the
                // tournament's, or if both AvailableTournamentTimeLeft and
                // NextTournamentWillStartIn are below 1. For example, an entry at index 7
                // qualifies at once while the tournament is at 8.
                if (tournamentProgress.IndexTournament !=
                    tournament.TournamentIndex ||
                    PlayerDataManager.AvailableTournamentTimeLeft(tournament) < 1 &&
                    PlayerDataManager.NextTournamentWillStartIn(tournament) < 1)
                {
                    // The entry's LeaderBoardIndex is sent as the leaderboard version, so the
                    // place is looked up on that version's standings.
                    GetPositionLeaderBoard(tournamentProgress.TournamentSettingsProfile
                        .TournamentSettingsModel.LeaderBoardName, tournamentProgress.LeaderBoardIndex, 
                        place =>
                        {
                            // This callback runs later, after the entry has already been removed
                            // from the list, and it uses the captured progress object. It passes
                            // place + 1, so a Position of 0 asks for the reward of place 1. When
                            // there is no reward for that place, progress is still saved.
                            RewardProfile reward = tournamentProgress.TournamentSettingsProfile
                                .TournamentSettingsModel.GetRewardProfileByPosition(place + 1);
                            if (reward != null)
                            {
                                RewardPlayFab rewardPlayFab = new RewardPlayFab()
                                {
                                    CustomPlace = place + 1,
                                    Id = reward.Id
                                };
                                stackReward.Push(rewardPlayFab);
                                ApplyRewardProfile(rewardPlayFab.RewardProfile);
                            }

                            PlayerDataManager.SaveProgress();
                        });
                    // The entry is removed right away, without waiting for the leaderboard reply.
                    // Decrementing i keeps the loop on the element that moved into this slot.
                    progressList.RemoveAt(i);
                    i--;
                }
            }
        }
    }
    
    /// <summary>
    /// The same as the tournament check, but for arenas.
    /// </summary>
    public static void CheckRewardArenas()
    {
        List<ArenaProgressProperty> progressList =
            PlayerDataManager.GetCurrentAccount().ArenaProgressProperties;
        for (int i = 0; i < progressList.Count; i++)
        {
            ArenaProgressProperty tournamentProgress = progressList[i];
            // Arena entries qualify with index 1 or above, some points, a leaderboard version and
            // an arena id.
            if (tournamentProgress.IndexArena >= 1 && tournamentProgress.CountPoint > 0 &&
                tournamentProgress.LeaderBoardIndex > 0 && tournamentProgress.ArenaId > 0)
            {
                // Each entry is compared with the single currently available arena. It qualifies
                // if its index differs, or if the arena is not available and the next one starts
                // in under 1.
                if (tournamentProgress.IndexArena !=
                    PlayerDataManager.AvailableArena.ArenaIndex ||
                    !PlayerDataManager.IsArenaAvailable() &&
                    PlayerDataManager.NextArenaWillStartIn() < 1)
                {
                    GetPositionLeaderBoard(tournamentProgress.ArenaSettingsProfile
                        .ArenaSettingsModel.LeaderBoardName, tournamentProgress.LeaderBoardIndex, 
                        place =>
                        {
                            RewardProfile reward = tournamentProgress.ArenaSettingsProfile
                                .ArenaSettingsModel.GetRewardProfileByPosition(place + 1);
                            if (reward != null)
                            {
                                RewardPlayFab rewardPlayFab = new RewardPlayFab
                                {
                                    CustomPlace = place + 1,
                                    Id = reward.Id
                                };
                                stackReward.Push(rewardPlayFab);
                                ApplyRewardProfile(rewardPlayFab.RewardProfile);
                            }

                            PlayerDataManager.SaveProgress();
                        });
                    progressList.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    public static bool IsNeedGiveRewardTournament()
    {
        return false;
    }
    
    /// <summary>
    /// Asks PlayFab for the single entry around the player on the named statistic at the given
    /// version. onSuccess receives that entry's Position only when the reply holds an entry; on an
    /// error the failure is only logged and onSuccess is not called.
    /// </summary>
    private static void GetPositionLeaderBoard(string leaderBoardName, int version, Action<int> onSuccess)
    {
        GetLeaderboardAroundPlayerRequest leaderboardAroundPlayerRequest =
            new GetLeaderboardAroundPlayerRequest
            {
                MaxResultsCount = 1,
                StatisticName = leaderBoardName,
                Version = version
            };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(leaderboardAroundPlayerRequest, result =>
            {
                if (result.Leaderboard.Count > 0)
                {
                    onSuccess?.Invoke(result.Leaderboard[0].Position);
                }
            },
            error =>
            {
                Debug.Log("[CheckRewardTournament]: Error position");
            });
    }

    /// <summary>
    /// Uses the current story progress minus one, which is the fight just before the one
    /// StartNextFightStory would start.
    /// </summary>
    public static void StartPreviousFightStory()
    {
        StartStoryBattle(Game.Framework.Systems.PlayerDataManager
            .GetMainStory().StoryModel.GetStoryFightProfileAt(
                Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory() - 1));
    }
    
    /// <summary>
    /// The current story progress is used directly as the fight index.
    /// </summary>
    public static void StartNextFightStory()
    {
        StartStoryBattle(Game.Framework.Systems.PlayerDataManager
            .GetMainStory().StoryModel.GetStoryFightProfileAt(
                Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory()));
    }

    /// <summary>
    /// The player's next fight: the battle tutorial's next fight while the tutorial is not done,
    /// after it the next story fight through the boosters window.
    /// </summary>
    public static void StartNextFight()
    {
        // A TutorialProgress of exactly 0 starts the tutorial battle. Any other value opens the
        // boosters window, which gets StartNextFightStory as its callback.
        if (GameData.GetGameData().TutorialProgress == 0)
            BattleGenerator.StaticBattleGenerator.Start(new BattleGenerator.BattleTutorial(-1));
        else
            GGBoosters.BoostersWindow.Show(StartNextFightStory);
    }

    /// <summary>
    /// A null profile (no story fight at that index, as when a tutorial fight is replayed) starts
    /// nothing.
    /// </summary>
    public static void StartStoryBattle(StoryFightProfile profile, bool restarted = false)
    {
        if (profile == null)
            return;
        if (profile != null)
        {
            CloudSaver.SendCustomEventHistory("start_story_fight", new Dictionary<string, object>()
            {
                {
                    "profile_id", profile.Id
                }
            });
        }

        // More than one death-match enemy builds a death match with the player in slot 0 and the
        // enemies after it. One enemy or none builds the two-team command match from Allies and
        // EnemiesCommand instead.
        if (profile.StoryFightModel.EnemiesDeathMatch.Count > 1)
        {
            // The extra slot is for the main character, so three enemies give an array of four.
            HumanCharacter[] arrayHum = new HumanCharacter[profile.StoryFightModel.EnemiesDeathMatch.Count + 1];

            arrayHum[0] = DressingRoom.GetCopyMainCharacter();
            // Boosters are applied in sequence, each to the value already boosted. Armor boosters
            // raise the passive block. Mana boosters go to the battle itself.
            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Resistance))
            {
                arrayHum[0].MaxSterngth = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHum[0].MaxSterngth);
            }

            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Health))
            {
                arrayHum[0].MaxHealth = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHum[0].MaxHealth);
            }
            
            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Energy))
            {
                arrayHum[0].MaxEndurence = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHum[0].MaxEndurence);
            }
            
            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Armor))
            {
                arrayHum[0].MaxPassiveBlock = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHum[0].MaxPassiveBlock);
            }

            for (int i = 1; i < arrayHum.Length; i++)
            {
                // Slot i takes enemy i - 1, which keeps the enemy list in order after the player.
                arrayHum[i] = RPGObjectsAsset.Instance.Npcs[profile.StoryFightModel.EnemiesDeathMatch[i - 1]]
                    .GetHuman(2);
            }

            BattleGenerator.StaticBattleGenerator.Start(new BattleGenerator.BattleSPDeathMatch(
                profile.StoryFightModel.ArenaNumber,
                new BattleGenerator.BattleResultHandler(0, profile.StoryFightModel.GoldReward, 1, 1,
                    restarted),
                arrayHum) {BoosterProfiles = PlayerDataManager.GetBoosterProperty(BoosterType.Mana)});
        }
        else
        {
            // Team 0 is the main character followed by the allies, and team 1 is the command
            // enemies. Allies are created with GetHuman(-1) and enemies with GetHuman(2), as in
            // the death match.
            HumanCharacter[][] arrayHumArray = new HumanCharacter[2][];

            arrayHumArray[0] = new HumanCharacter[profile.StoryFightModel.Allies.Count + 1];
            arrayHumArray[0][0] = DressingRoom.GetCopyMainCharacter();
            // The same boosters are applied in the same order as in the death match, so both
            // battle kinds give the player the same stats.
            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Resistance))
            {
                arrayHumArray[0][0].MaxSterngth = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHumArray[0][0].MaxSterngth);
            }

            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Health))
            {
                arrayHumArray[0][0].MaxHealth = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHumArray[0][0].MaxHealth);
            }
            
            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Energy))
            {
                arrayHumArray[0][0].MaxEndurence = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHumArray[0][0].MaxEndurence);
            }
            
            foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Armor))
            {
                arrayHumArray[0][0].MaxPassiveBlock = booster.BoosterProfile.BoosterModel.GetBoostValue(arrayHumArray[0][0].MaxPassiveBlock);
            }
            
            for (int i = 0; i < profile.StoryFightModel.Allies.Count; i++)
            {
                arrayHumArray[0][i + 1] = RPGObjectsAsset.Instance.Npcs[profile.StoryFightModel.Allies[i]].GetHuman(-1);
            }

            arrayHumArray[1] = new HumanCharacter[profile.StoryFightModel.EnemiesCommand.Count];
            for (int i = 0; i < profile.StoryFightModel.EnemiesCommand.Count; i++)
            {
                arrayHumArray[1][i] = RPGObjectsAsset.Instance.Npcs[profile.StoryFightModel.EnemiesCommand[i]]
                    .GetHuman(2);
            }

            BattleGenerator.StaticBattleGenerator.Start(new BattleGenerator.BattleSPCommandMatchParams(
                profile.StoryFightModel.ArenaNumber,
                new BattleGenerator.BattleResultHandler(0, profile.StoryFightModel.GoldReward, 1, 1,
                    restarted),
                arrayHumArray){BoosterProfiles = PlayerDataManager.GetBoosterProperty(BoosterType.Mana)});
        }
    }
}

/// <summary>
/// JsonUtility reads the private serialized field, so the JSON key for the list is "rewards".
/// </summary>
[Serializable]
public class ListRewardPlayFab
{
    [SerializeField] private List<RewardPlayFab> rewards = new List<RewardPlayFab>();

    public List<RewardPlayFab> Rewards
    {
        get => rewards;
        set => rewards = value;
    }
}

/// <summary>
/// Only id and customPlace are serialized; the profile is not, and it is resolved from the id on
/// first read.
/// </summary>
[Serializable]
public class RewardPlayFab
{
    [SerializeField] private int id = -1;
    [SerializeField] private int customPlace = -1;
    private RewardProfile rewardProfile;

    /// <summary>
    /// Looks the profile up by id once and keeps an instantiated clone, so changes to it leave the
    /// shared profile asset alone. An id of 0 or below, or an id whose profile is not a
    /// RewardProfile, gives null.
    /// </summary>
    public RewardProfile RewardProfile
    {
        get
        {
            if (rewardProfile == null && id > 0)
            {
                if (EntityProfilesDb.GetProfile(id) is RewardProfile profile)
                {
                    rewardProfile = UnityEngine.Object.Instantiate(profile);
                }
            }

            return rewardProfile;
        }
    }

    public int Id
    {
        get => id;
        set => id = value;
    }

    /// <summary>
    /// Holds the one-based leaderboard place for leaderboard rewards, and stays -1 when the JSON
    /// does not set it.
    /// </summary>
    public int CustomPlace
    {
        get => customPlace;
        set => customPlace = value;
    }
}
