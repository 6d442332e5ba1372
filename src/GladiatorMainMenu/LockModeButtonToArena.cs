/*
 * Makes a button open the arena window when the arena is available, and otherwise explains in a
 * dialog why it can't. Without an internet connection it shows the connection error. With a
 * connection but no running arena, it shows the time until the next one, or a fixed message when
 * no positive wait is known.
 */
using Game.Framework.Systems;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    public class LockModeButtonToArena : MonoBehaviour {
        [SerializeField]
        private RectTransform primaryWindowPrefab;
        [SerializeField]
        private RectTransform alterWindowPrefab;
        [SerializeField]
        private Image imageToLock;
        [SerializeField]
        private Sprite lockSprite;
        [SerializeField]
        private Sprite unlockSprite;

        void Start() {
            this.GetComponent<Button>().onClick.AddListener(this.Show);
            // The lock icon is chosen once in Start from the mode locker and is not refreshed
            // afterwards.
            this.imageToLock.sprite = (ManagerModeLocker.IsAvailableArenaMode()) ? this.unlockSprite : this.lockSprite;
        }

        private void Show() {
            if (AdsManager.IsInternetConection()) {
                if (PlayerDataManager.IsArenaAvailable()) {
                    MainMenuManager.Inst.ShowWindow(this.primaryWindowPrefab);
                }
                else {
                    double nextIn = PlayerDataManager.NextArenaWillStartIn();
                    if (nextIn > 0) {
                        // The wait is truncated to whole seconds, so 90000 seconds prints 1 day, 1
                        // h and 0 min. A wait under one second leaves only the lead text.
                        TimeSpan span = new TimeSpan(0, 0, (int)nextIn);
                        string message = XLocalization.Get("Arena@willstartsoon");
                        // From 24 h a day part prints, and from 1 h an hour part.
                        if (span.TotalDays >= 1)
                            message += $" {span.Days}{XLocalization.Get("Tournament@time@day")}";

                        if (span.TotalHours >= 1)
                            message += $" {span.Hours}{XLocalization.Get("Tournament@time@hour")}";

                        if (span.TotalMinutes > 0)
                            message += $" {span.Minutes}{XLocalization.Get("Tournament@time@min")}";

                        MessagesManager.ShowDialog(XLocalization.Get("Arena@notournament@head"), message);

                    }
                    else {
                        MessagesManager.ShowDialog(XLocalization.Get("Arena@notournament@head"), XLocalization.Get("Arena@nextturnament"));
                    }
                }
            }
            else {
                MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"), XLocalization.Get("in-apps-internet-description-v2"));
            }
        }

        private void OnClickOkMessagePanel() {
            MainMenuManager.Inst.ShowWindow(this.alterWindowPrefab);
        }
    }

}
