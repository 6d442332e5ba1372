/*
 * Pays gold for single-player battles and reports start, win and lose analytics. The constructor
 * fixes the reward rates, difficulty and story progress step, and sends a start event. Execute
 * credits gold on a win, then either advances story progress or rolls for a deathmatch tournament
 * ticket, and saves. AllGoldForResult gives the base reward and BoosterGoldForResult the money
 * booster bonus on top of it. DoubleReward and AddRewardForAllEnemies pay extra after Execute and
 * change the rate or counting mode that later reward queries use. The _notExecuted flag lets
 * analytics fire only on the first Execute.
 */
using System;
using PeldaTia;
using PeldaTia.Game;
using system = System;
using UnityEngine;
namespace BattleGenerator {
    public class BattleResultHandler {
        protected int _fragsGoldMultiplier;
		protected int _goldForWin;
		/// <summary>
		/// Scales both frag gold and win gold; DoubleReward raises it to 2 after paying its extra
		/// share.
		/// </summary>
		private float _rewardMultiplier = 1.0f;
		private int _gameProgress;
		/// <summary>
		/// When true, frag gold counts every enemy in the battle instead of only kills;
		/// AddRewardForAllEnemies turns it on.
		/// </summary>
		private bool _rewardForAllEnemies;
        private bool _battleRestarted;
        private int _prevGold = -1;
        private int _prevProgress = -1;
        private int _difficulty = 1;
        /// <summary>
        /// Cleared at the end of Execute, so a repeated call still pays and advances progress but
        /// sends no further win or lose events.
        /// </summary>
        private bool _notExecuted = true;

        public int FragsGoldMultiplier {
			get { return _fragsGoldMultiplier; }
			set { _fragsGoldMultiplier = value; }
		}
		public int GoldForWin {
			get { return _goldForWin; }
		}
		public float RewardMultiplier {
			get { return _rewardMultiplier; }
			set { _rewardMultiplier = value; }
		}
		public int GameProgress {
			get { return _gameProgress; }
		}
		public bool RewardForAllEnemies {
			get { return _rewardForAllEnemies; }
			set { _rewardForAllEnemies = value; }
		}
        public int Difficulty
        {
            get { return _difficulty; }
        }

        public bool BattleRestarted
        {
            get { return _battleRestarted; }
        }

        public BattleResultHandler( int fragsGoldMultiplier, int goldForWin, int difficulty, int gameProgress, bool restarted = false ) {
			_battleRestarted = restarted;
			_fragsGoldMultiplier = fragsGoldMultiplier;
			_goldForWin = goldForWin;
			_gameProgress = gameProgress;
            _difficulty = difficulty;

            // A positive progress step marks a story battle, whose start event number is current
            // progress plus one; zero or less is reported as a deathmatch by difficulty.
            if (_gameProgress > 0)
            {
                MediatorUnityAnalytics.SendEvent("Story_Start_" + (Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory() + 1), AnalyticEventOnBtnUp.dictionryForAnalityc);
            }
            else
            {
                // Only difficulties 1 to 3 send an event; any other value sends nothing.
                switch (_difficulty)
                {
                    case 1:
                        MediatorUnityAnalytics.SendEvent("DM_Start_low", AnalyticEventOnBtnUp.dictionryForAnalityc);
                        break;
                    case 2:
                        MediatorUnityAnalytics.SendEvent("DM_Start_medium", AnalyticEventOnBtnUp.dictionryForAnalityc);
                        break;
                    case 3:
                        MediatorUnityAnalytics.SendEvent("DM_Start_high", AnalyticEventOnBtnUp.dictionryForAnalityc);
                        break;
                }
            }
        }

		public virtual void Execute( BattleResult result ) {
			if( result.IsPlayerAlive ) {
                _prevGold = GameData.GetGameData().CurrentGold;
                _prevProgress = Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory();
                // The base reward and the booster bonus are added as two steps, each computed with
                // the current rate and counting mode.
                GameData.GetGameData().CurrentGold += AllGoldForResult(result);
                GameData.GetGameData().CurrentGold += BoosterGoldForResult(result);
				if( _gameProgress > 0 ) {
					// A restarted battle still pays gold but does not advance story progress
					// again.
					if (!_battleRestarted)
						TournamentAdapterStatic.IncreaseGameProgress(_gameProgress);
					// The win event reads progress after IncreaseGameProgress and adds no +1,
					// unlike the start and lose events.
					if (_notExecuted)
						MediatorUnityAnalytics.SendEvent("Story_Win_" + Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory(), AnalyticEventOnBtnUp.dictionryForAnalityc);
                }
                // Deathmatch win: a difficulty event, then a chance at a tournament ticket.
                if ( _gameProgress == 0 && _notExecuted )
                {
                    switch (_difficulty)
                    {
                        case 1:
                            MediatorUnityAnalytics.SendEvent("DM_Win_low", AnalyticEventOnBtnUp.dictionryForAnalityc);
                            break;
                        case 2:
                            MediatorUnityAnalytics.SendEvent("DM_Win_medium", AnalyticEventOnBtnUp.dictionryForAnalityc);
                            break;
                        case 3:
                            MediatorUnityAnalytics.SendEvent("DM_Win_high", AnalyticEventOnBtnUp.dictionryForAnalityc);
                            break;
                    }
                    // The ticket roll runs only when the current battle parameters are a
                    // deathmatch; they are then cast to BattleSPDeathMatch to read the scene.
                    if (StaticBattleGenerator.CurrentBattleParams.Type == BattleStartParamsType.DeathMatch)
                    {
                        var battle = StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch;
                        // SceneID is 1-based: scene 1 maps to the first arena configuration. The
                        // chance table below holds exactly four entries, so scene IDs must fall in
                        // 1 to 4.
                        var index = battle.SceneID - 1;
                        
                        float chance = UnityEngine.Random.value;

                        var list = DMAsset.Instance.ArenaConfigurations;
                        float[] arr = { list[0].energyRewardChance, list[1].energyRewardChance, list[2].energyRewardChance, list[3].energyRewardChance };
                        // The ticket is won when the roll in [0,1) falls below the arena's chance.
                        // For example, a roll of 0.25 against a chance of 0.3 wins, while 0.5
                        // loses. A positive count of the dust clusters booster property wins
                        // regardless of the roll, but only for arenas whose chance is above
                        // 0.0001.
                        if ( chance < arr[index] || (Game.Framework.Systems.PlayerDataManager.GetBoosterProperty(BoosterType.TournamentDustClustersValue).Count > 0 && arr[index] > 0.0001f))
                        {
                            // Even after a winning roll, the ticket needs five or more kills and
                            // an available tournament; the result then records one ticket.
                            if (result.KillingCount > 4 && Game.Framework.Systems.PlayerDataManager.IsTournamentAvailable())
                            {
                                Game.Framework.Systems.PlayerDataManager.AddTournamentEnergyUser();
                                result.TournamentTicketCount = 1;
                            }
                        }
                    }
                }
                // Saved only on a win; the lose branch changes no stored data here.
                GameData.GetGameData().Save();
            } else {
                // Lose events fire only on the first Execute; the story event uses progress plus
                // one, like the start event.
                if (_gameProgress > 0 && _notExecuted)
                {
                    MediatorUnityAnalytics.SendEvent("Story_Lose_" + (Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory() + 1), AnalyticEventOnBtnUp.dictionryForAnalityc);
                }
                if (_gameProgress == 0 && _notExecuted)
                {
                    switch (_difficulty)
                    {
                        case 1:
                            MediatorUnityAnalytics.SendEvent("DM_Lose_low", AnalyticEventOnBtnUp.dictionryForAnalityc);
                            break;
                        case 2:
                            MediatorUnityAnalytics.SendEvent("DM_Lose_medium", AnalyticEventOnBtnUp.dictionryForAnalityc);
                            break;
                        case 3:
                            MediatorUnityAnalytics.SendEvent("DM_Lose_high", AnalyticEventOnBtnUp.dictionryForAnalityc);
                            break;
                    }
                }
            }
            _notExecuted = false;
        }

        /// <summary>
        /// Returns only the extra gold a money booster adds, never the base itself. For a money
        /// booster, the running value becomes GetBoostValue(value) minus value; for example, a base
        /// of 80 boosted to 120 gives 40.
        /// </summary>
        public virtual int BoosterGoldForResult(BattleResult result)
        {
            if (result.StartParams.BoosterProfiles.Count == 0)
                return 0;
            int allGold = AllGoldForResult(result);
            foreach (var item in result.StartParams.BoosterProfiles)
            {
                if (item.BoosterProfile.BoosterModel.BoosterType == BoosterType.MoneyBooster)
                    allGold = (int)item.BoosterProfile.BoosterModel.GetBoostValue(allGold) - allGold;
            }
            // With no boosters, or when a boost value lies below the base, the result is 0 rather
            // than negative.
            return allGold > 0 ? allGold : 0;
        }

        /// <summary>
        /// Frag gold times rate plus win gold times rate, each truncated to int separately.
        /// Example: 3 kills, multiplier 10, rate 1 and win gold 50 give 30 + 50 = 80. In
        /// all-enemies mode with 5 enemies the result is 50 + 50 = 100, and at rate 2 the first
        /// case gives 160.
        /// </summary>
        public virtual int AllGoldForResult(BattleResult result)
        {
            int allGold = 0;
            if (_rewardForAllEnemies)
                allGold += (int)(result.StartParams.EnemiesCount * _fragsGoldMultiplier * _rewardMultiplier);
            else
                allGold += (int)(result.KillingCount * _fragsGoldMultiplier * _rewardMultiplier);
            allGold += (int)(_goldForWin * _rewardMultiplier);
            return allGold;
        }

		/// <summary>
		/// Pays one more base reward plus booster bonus at the current rate, then sets the rate to
		/// 2, so later AllGoldForResult calls report the doubled total.
		/// </summary>
		public virtual void DoubleReward( BattleResult result ) {
			GameData.GetGameData().CurrentGold += AllGoldForResult(result);
			GameData.GetGameData().CurrentGold += BoosterGoldForResult(result);
			_rewardMultiplier = 2.0f;
            GameData.GetGameData().Save();
        }

        /// <summary>
        /// Pays frag gold for enemies not killed, so the total matches all-enemies mode, then
        /// switches to that mode for later reward queries. Example: 5 enemies, 3 kills, multiplier
        /// 10 and rate 1 give 20 gold plus any money booster bonus on those 20.
        /// </summary>
        public virtual void AddRewardForAllEnemies( BattleResult result ) {
            int notKilledCount = result.StartParams.EnemiesCount - result.KillingCount;
            // More kills than enemies would give a negative count; it is clamped to 0 so no gold
            // is taken away.
            if ( notKilledCount < 0 )
                notKilledCount = 0;
			int allGold = (int)( notKilledCount * _fragsGoldMultiplier * _rewardMultiplier );
			GameData.GetGameData().CurrentGold += allGold;
			int bonusGold = 0;
			// Unlike BoosterGoldForResult, bonuses from several money boosters are summed here,
			// each computed from the same allGold base.
			foreach (var item in result.StartParams.BoosterProfiles) {
				if (item.BoosterProfile.BoosterModel.BoosterType == BoosterType.MoneyBooster)
					bonusGold += (int)item.BoosterProfile.BoosterModel.GetBoostValue(allGold) - allGold;
			}
			GameData.GetGameData().CurrentGold += bonusGold;
			_rewardForAllEnemies = true;
            GameData.GetGameData().Save();
        }
    } 
}
