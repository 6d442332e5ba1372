/*
 * Scores a tournament battle in tournament currency and rating points instead of gold; Execute
 * replaces the base version without calling it. Rewards come from the tournament settings and may
 * be scaled by a SecretMirror booster. Points are added to the tournament user and copied into a
 * BattleRoyaleResult, crossing point thresholds grants bonus packs, and progress is saved once at
 * the end.
 */
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using DB;
using Game.Framework.Systems;

namespace BattleGenerator {
	public class BattleRoyalResultHandler : BattleResultHandler {
		public BattleRoyalResultHandler( int fragsGoldMultiplier, int goldForWin, int difficulty, int gameProgress, bool restarted = false ) : base( fragsGoldMultiplier, goldForWin, difficulty, gameProgress, restarted ) {
			
		}

		public override void Execute(BattleResult result) {
			var model = PlayerDataManager.GetProfileTournament().TournamentSettingsModel;
			int moneyForStart = model.EndFightRewardForCurrency.ForStartFight;
			int moneyForKill = model.EndFightRewardForCurrency.ForKill * result.KillingCount;
			int moneyForDead = result.IsPlayerAlive ? model.EndFightRewardForCurrency.ForSurvival : 0;
			// Start reward plus per-kill reward plus survival reward; for example, start 2, kill 3
			// with 4 kills and survival 5 while alive give 2 + 12 + 5 = 19. A dead player gets no
			// survival part.
			int moneyForBattle = moneyForStart + moneyForKill + moneyForDead;

			int valueForStart = model.EndFightRewardForRating.ForStartFight;
			int valueForKill = model.EndFightRewardForRating.ForKill * result.KillingCount;
			int valueForDead = result.IsPlayerAlive ? model.EndFightRewardForRating.ForSurvival : 0;
			int valueForBattle = valueForStart + valueForKill + valueForDead;

			// Boosters change only rating points, not currency.
			foreach( var item in result.StartParams.BoosterProfiles ) {
				if( item.BoosterProfile.BoosterModel.BoosterType == BoosterType.SecretMirror )
					valueForBattle = (int)item.BoosterProfile.BoosterModel.GetBoostValue( valueForBattle );
			}

			// Analytics cover only the first ten tournament fights.
			if( PlayerDataManager.CurrentTournamentFight <= 10 ) {
				MediatorUnityAnalytics.SendEvent( string.Format( "tournament_points_{0}_battle_{1}", valueForBattle, PlayerDataManager.CurrentTournamentFight ), null );
				if( result.IsPlayerAlive ) {
					MediatorUnityAnalytics.SendEvent( string.Format( "tournament_alive_battle_{0}", PlayerDataManager.CurrentTournamentFight ), null );
				} else {
					MediatorUnityAnalytics.SendEvent( string.Format( "tournament_death_battle_{0}", PlayerDataManager.CurrentTournamentFight ), null );
				}
			}

			PlayerDataManager.GetCurrentAccount().AddAmountCurrency( PlayerDataManager.GetProfileTournament().TournamentSettingsModel.TournamentCurrency, moneyForBattle );
			int oldValue = PlayerDataManager.GetCurrentTournamentUser().CountPoint;
			PlayerDataManager.GetCurrentTournamentUser().CountPoint += valueForBattle;
			int currentValue = oldValue + valueForBattle;
			if( result as BattleRoyaleResult != null ) {
				(result as BattleRoyaleResult).oldrating = oldValue;
				(result as BattleRoyaleResult).newRating = currentValue;
			}
			int prevBonus = BonusesForPoints( oldValue );
			// Packs granted are the difference in threshold counts, so thresholds already rewarded
			// are not paid again. For example, going from 5 to 17 points moves from 1 to 3
			// thresholds and adds 2 packs.
			int bonus = BonusesForPoints( currentValue ) - prevBonus;
			PlayerDataManager.GetCurrentTournamentUser().CountTakeBonusPack += bonus;
			PlayerDataManager.SaveProgress();
		}

		/// <summary>
		/// Counts thresholds reached at 1, 6 and 16 points, then one more per 15 points (31, 46,
		/// ...). Example: 31 scores 1 (30 left), 1 (25 left), 1 (15 left), then 15/15 = 1, for a
		/// total of 4; zero or negative points give 0.
		/// </summary>
		int BonusesForPoints( int points ) {
			int result = 0;
			if( points > 0 ) {
				points--;
				result++;
			}
			if( points >= 5 ) {
				points -= 5;
				result++;
			}
			if( points >= 10 ) {
				points -= 10;
				result++;
			}
			result += points / 15;
			return result;
		}
	}
}
