/*
 * Drives the daily quest cycle from the persisted DailyQuestDataProperty. A single instance waits
 * for player data, initializes the record if it has no quest yet and restores an active quest
 * whose deadline is still ahead. It then checks once per second whether the deadline has passed
 * against server time. When it has, it destroys active daily quests, picks a new quest profile,
 * sets its deadline one day ahead and loads its amount as progress left. CollectDailyReward and
 * CollectWeeklyReward apply reward profiles, record the claim and save.
 */
using System;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Profiles;
using UnityEngine;

namespace DailyQuestSystem
{
    public class DailyQuestController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; any later copy removes its own component.
        /// </summary>
        public static DailyQuestController instance;
        private PeldaTia.Framework.Data.Models.Items.DailyQuestDataProperty dataProperty;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);
                return;
            }
        }

        private void Start()
        {
            // Start retries itself one second later through Invoke until player data is loaded.
            // dataProperty stays null until then, and the per-second check is not scheduled before
            // it is set.
            if (!PlayerDataManager.IsDataLoaded)
            {
                Invoke("Start", 1);
                return;
            }

            dataProperty = PlayerDataManager.GetDailyQuestData();

            // A negative QuestId marks a record with no quest assigned; InitData fills it in and
            // saves.
            if (dataProperty.QuestId < 0)
            {
                InitData(dataProperty);
            }

            // Polling starts one second from now, so a deadline that has already passed is handled
            // on the first tick.
            InvokeRepeating("CheckForNewQuestTime", 1, 1);

            // Restores the saved quest only while its deadline is ahead and no daily quest is
            // active yet. The saved ProgressLeft is copied onto the quest before Activate.
            if (dataProperty.DateTimeQuest > PlayerDataManager.ServerTime && 
                DailyQuest.activeDailyQuests.Count == 0)
            {
                if (dataProperty.DailyQuestStatusType == PeldaTia.DailyQuestStatusType.Active)
                {
                    var dailyQuest = CreateDailyQuest(dataProperty.QuestId);
                    dailyQuest.ProgressLeft = dataProperty.ProgressLeft;
                    dailyQuest.Activate();
                }
            }
        }

        private void CheckForNewQuestTime()
        {
            // WaitTime, Active and Fail all roll over to a new quest once the deadline passes.
            // Completed waits for CollectDailyReward, and Nope does nothing.
            switch (dataProperty.DailyQuestStatusType)
            {
                case PeldaTia.DailyQuestStatusType.WaitTime:
                case PeldaTia.DailyQuestStatusType.Active:
                case PeldaTia.DailyQuestStatusType.Fail:
                    if (TimeToCreateNewQuest ())
                    {
                        // Iterating from the end keeps the remaining indices valid if Destroy
                        // removes the quest from the list.
                        for (var i = DailyQuest.activeDailyQuests.Count - 1; i >= 0; --i)
                        {
                            DailyQuest.activeDailyQuests[i].Destroy();
                        }
                        
                        dataProperty.QuestId = PlayerDataManager.GetDailyQuestProfile().Id;
                        // The new deadline counts one day from the current server time, not from
                        // the old deadline, so a late check shifts the daily schedule.
                        dataProperty.DateTimeQuest = PlayerDataManager.ServerTime.AddDays(1);
                        dataProperty.ProgressLeft = (EntityProfilesDb.GetProfile(dataProperty.QuestId) as DailyQuestProfile).DailyQuestModel.Amount;
                        dataProperty.DailyQuestStatusType = PeldaTia.DailyQuestStatusType.Active;

                        var newQuest = CreateDailyQuest(dataProperty.QuestId);
                        newQuest.Activate();
                    }
                    break;
                case PeldaTia.DailyQuestStatusType.Completed:
                    break;
                case PeldaTia.DailyQuestStatusType.Nope:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Starts a fresh cycle at day 0 with the same fields the rollover sets and saves at once.
        /// Unlike the rollover, it also resets ProgressDay.
        /// </summary>
        private void InitData(PeldaTia.Framework.Data.Models.Items.DailyQuestDataProperty dataProp)
        {
            dataProp.ProgressDay = 0;
            dataProp.QuestId = PlayerDataManager.GetDailyQuestProfile().Id;
            dataProp.ProgressLeft = (EntityProfilesDb.GetProfile(dataProp.QuestId) as DailyQuestProfile).DailyQuestModel.Amount;
            dataProp.DateTimeQuest = PlayerDataManager.ServerTime.AddDays(1);
            dataProp.DailyQuestStatusType = PeldaTia.DailyQuestStatusType.Active;
            Game.Framework.Systems.PlayerDataManager.SaveProgress();
        }

        /// <summary>
        /// Maps the profile's DailyQuestType to its quest class. Returns null when the id has no
        /// DailyQuestProfile or the type is Nope, and throws for an unlisted type.
        /// </summary>
        public static DailyQuest CreateDailyQuest(int questId)
        {
            var dailyQuestProfile = EntityProfilesDb.GetProfile(questId) as DailyQuestProfile;
            if (dailyQuestProfile == null)
            {
                return null;
            }
            
            switch (dailyQuestProfile.DailyQuestModel.DailyQuestType)
            {
                case PeldaTia.DailyQuestType.WinStory:
                    return new WinStoryDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.WinArena:
                    return new WinArenaDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.KillAllArena:
                    return new KillAllArenaDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.FinishStory:
                    return new FinishStoryDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.FinishArena:
                    return new FinishArenaDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.FinishTournament:
                    return new FinishTournamentDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.KillStory:
                    return new KillStoryDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.KillArena:
                    return new KillArenaDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.KillTournament:
                    return new KillTournamentDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.GetTournamentCard:
                    return new GetTournamentCardDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.GetTournamentPoints:
                    return new GetTournamentPointsDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.GetArenaPoints:
                    return new GetArenaPointsDailyQuest(dailyQuestProfile);
                case PeldaTia.DailyQuestType.Nope:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }

        private bool TimeToCreateNewQuest()
        {
            // The comparison is strict, so at exactly the deadline no new quest is made yet.
            return dataProperty.DateTimeQuest < PlayerDataManager.ServerTime;
        }

        public void CollectDailyReward()
        {
            // Only a completed quest gives a reward. The reward is chosen by ProgressDay before
            // the increment, so the first claim uses day 0.
            if (dataProperty.DailyQuestStatusType == PeldaTia.DailyQuestStatusType.Completed)
            {
                var profile = PlayerDataManager.GetDailyQuestSettingProfile().DailyQuestSettingModel
                    .GetDayRewardProfileByProgress(dataProperty.ProgressDay);
                
                PlayerDataManagerExtended.ApplyRewardProfile(profile);
                
                MediatorUnityAnalytics.SendEvent(string.Format("Success_daily_quest_{0}", dataProperty.ProgressDay));
                
                // Marks the day as claimed and saves, then checks the deadline at once so an
                // expired one rolls over without waiting for the next tick.
                dataProperty.ProgressDay++;
                dataProperty.ProgressLeft = 0;
                dataProperty.DailyQuestStatusType = PeldaTia.DailyQuestStatusType.WaitTime;
                PlayerDataManager.SaveProgress();
                
                CheckForNewQuestTime();
            }
        }

        /// <summary>
        /// No guard against collecting the same index twice in this method. It records the index
        /// with AddReceiveWeekly and saves it.
        /// </summary>
        public void CollectWeeklyReward(int constellationIndex)
        {
            var profile = PlayerDataManager.GetDailyQuestSettingProfile().DailyQuestSettingModel
                .GetWeeklyRewardProfileByIndex(constellationIndex);
            PlayerDataManagerExtended.ApplyRewardProfile(profile);
            
            // The index is recorded before SaveProgress, so the claim is persisted together with
            // the applied reward.
            dataProperty.AddReceiveWeekly(constellationIndex);
            PlayerDataManager.SaveProgress();
            
            MediatorUnityAnalytics.SendEvent(string.Format("Success_weekly_reward_{0}", constellationIndex));
        }
    }
}
