/*
 * Holds one battle's outcome: start parameters, player survival and kill count, all fixed at
 * construction. The ticket count stays settable so the result handler can record a ticket won, and
 * the battle royale subclass adds old and new rating, which its handler writes after scoring.
 */
using PeldaTia.Game;
using system = System;

namespace BattleGenerator {
	public class BattleResult {
		private BattleStartParams _startParams;
		private bool _isPlayerAlive = true;
		private int _killingCount;
        private int tournamentTicketCount;

        public BattleStartParams StartParams {
			get { return _startParams; }
		}
		public bool IsPlayerAlive {
			get { return _isPlayerAlive; }
		}
		public int KillingCount {
			get { return _killingCount; }
		}
        public int TournamentTicketCount
        {
            get { return tournamentTicketCount; }
            set { tournamentTicketCount = value; }
        }

		public BattleResult( BattleStartParams startParams, bool isPlayerAlive, int killingCount ) {
			_startParams = startParams;
			_isPlayerAlive = isPlayerAlive;
			_killingCount = killingCount;
		}
	}

	public class BattleRoyaleResult : BattleResult {
		public int oldrating;
		public int newRating;

		public BattleRoyaleResult( BattleStartParams startParams, bool isPlayerAlive, int killingCount ) : base( startParams, isPlayerAlive, killingCount ) {
		}
	}
}
