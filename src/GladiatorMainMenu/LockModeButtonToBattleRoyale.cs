/*
 * Makes a button open the tournament window when a tournament is available, and otherwise explains
 * in a dialog. Offline it shows a connection error. Online, it shows the time left until the next
 * tournament when a positive wait is known, or a fixed message if not.
 */
using Game.Framework.Systems;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    public class LockModeButtonToBattleRoyale : MonoBehaviour {
        [SerializeField]
        private RectTransform primaryWindowPrefab;
        [SerializeField]
        private RectTransform noTournamentWindowPrefab;
        [SerializeField]
        private RectTransform noTournamentNoArenaWindowPrefab;

        [SerializeField]
        private Image imageToLock;
        [SerializeField]
        private Sprite lockSprite;
        [SerializeField]
        private Sprite unlockSprite;

        void Start() {
            this.GetComponent<Button>().onClick.AddListener(this.Show);
            // The lock icon reflects the tournament mode lock only as of Start.
            this.imageToLock.sprite = (ManagerModeLocker.IsAvailableTournamentMode()) ? this.unlockSprite : this.lockSprite;
        }

        private void Show() {
            // The click handler only forwards, so both methods lead to the same availability
            // check.
            OnClickOkMessagePanel();
        }

        private void OnClickOkMessagePanel() {
            if (AdsManager.IsInternetConection()) {
                if (PlayerDataManager.IsTournamentAvailable()) {
                    MainMenuManager.Inst.ShowWindow(this.primaryWindowPrefab);
                }
                else {
                    double nextIn = PlayerDataManager.NextTournamentWillStartIn();
                    if (nextIn > 0) {
                        // Example: 3700 seconds gives 1 h 1 min, and 3600 gives 1 h 0 min.
                        TimeSpan span = new TimeSpan(0, 0, (int)nextIn);
                        string message = XLocalization.Get("Tournament@willstartsoon");
                        // Days, Hours and Minutes are remainders, so 183600 seconds prints 2 days,
                        // 3 h and 0 min rather than 51 hours.
                        if (span.TotalDays >= 1)
                            message += $" {span.Days}{XLocalization.Get("Tournament@time@day")}";

                        if (span.TotalHours >= 1)
                            message += $" {span.Hours}{XLocalization.Get("Tournament@time@hour")}";

                        if (span.TotalMinutes > 0)
                            message += $" {span.Minutes}{XLocalization.Get("Tournament@time@min")}";

                        MessagesManager.ShowDialog(XLocalization.Get("Tournament@notournament@head"), message);
                 
                    }
                    else {
                        // A wait of zero or less gets a fixed text instead of a countdown.
                        MessagesManager.ShowDialog(XLocalization.Get("Tournament@notournament@head"), XLocalization.Get("Tournament@nextturnament"));
                    }
                }
            }
            else {
                MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"), XLocalization.Get("in-apps-internet-description-v2"));
            }
        }
    }
}
