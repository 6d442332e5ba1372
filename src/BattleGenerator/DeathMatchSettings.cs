/*
 * Runs a bet-and-difficulty screen for a single-player death match. The player sets a bet, picks a
 * difficulty from 1 to 3 that wraps around, and sees the maximum win as bet × 5 × difficulty. Bet
 * and difficulty are static, so they persist across enables and are read elsewhere through
 * CurrentBet and DifficultMultiplier. While enabled, the screen listens for gold changes and, when
 * gold is under 10, swaps the bet panel for a watch-an-ad panel; a rewarded ad sets gold to 10.
 * StartDeathMatch puts the player with five random NPCs drawn from battles matching the difficulty
 * and hands the battle to StaticBattleGenerator.
 */
using System;
using System.Collections.Generic;
using ItMediatorSystem;
using PrilaVo.UnityAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace BattleGenerator
{

[Obsolete("старый режим бойцовской ямы")]
	public class DeathMatchSettings : MonoBehaviour {

        #region fields

        [SerializeField]
        private Text _maximumWinningCounterText;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private GameObject _btnFight;
        [SerializeField]
        private GameObject _betPanel;
        [SerializeField]
        private GameObject _betForAdsPanel;
        [SerializeField]
        private GameObject _maxBetMessage;
        [SerializeField]
        private GameObject _notEnoughGoldDialog;
        [SerializeField]
        private GameObject _adWatchedDialog;
        [SerializeField]
        private GameObject _biggerRewardText;

        /// <summary>
        /// Static, so the bet survives disabling the screen; OnEnable re-clamps it against current
        /// gold before showing it.
        /// </summary>
        private static int _currentBet = 10;
        private const int _maxBet = 100;
        /// <summary>
        /// Difficulty from 1 to 3, also static. It is stepped with wrap-around by GrowDifficult and
        /// DownDifficult, and it is used both as the reward multiplier and as the ArenaNum filter
        /// for opponents.
        /// </summary>
        private static int _difficultMultiplier = 1;

        public static int CurrentBet
        {
            get { return _currentBet; }
        }

        public static int DifficultMultiplier
        {
            get { return _difficultMultiplier; }
        }

        #endregion

        void OnEnable()
        {

            // Clamps to [0, min(gold, 100)] and then raises the result to 10, so the floor of 10
            // wins when gold is low: with 7 gold the clamp gives 7, then the bet becomes 10.
            _currentBet = Mathf.Clamp(_currentBet, 0, Mathf.Min(GameData.GetGameData().CurrentGold, _maxBet));

            if (_currentBet < 10) _currentBet = 10;

            _text.text = _currentBet.ToString();
            // Example: a bet of 40 at difficulty 3 shows 40 × 5 × 3 = 600.
            _maximumWinningCounterText.text = (_currentBet * 5 * _difficultMultiplier).ToString();

            CheckEnoughGold();

            // Subscribed here and removed in OnDisable, so gold updates reach the screen only
            // while it is enabled.
            GameData.OnGoldChanged += OnGoldChanged;
        }

        void OnDisable()
        {
            GameData.OnGoldChanged -= OnGoldChanged;
            // Leaving the screen clears the gold shortfall that CheckEnoughGold publishes and
            // clears the ad event adapter.
            InAppsManager.difficitGold = 0;
            AdsEventAdapter.ClearEvent();
        }

        private void OnGoldChanged(int gold)
        {
            CheckEnoughGold();
        }

        /// <summary>
        /// count may be negative to lower the bet. The result goes through the same
        /// clamp-then-floor as OnEnable: a bet of 95 plus 10 with 500 gold clamps to 100.
        /// </summary>
        public void AddBet(int count)
        {
            _currentBet += count;
            _currentBet = Mathf.Clamp(_currentBet, 0, Mathf.Min(GameData.GetGameData().CurrentGold, _maxBet));

            if (_currentBet < 10) _currentBet = 10;

            _text.text = _currentBet.ToString();
            _maximumWinningCounterText.text = (_currentBet * 5 * _difficultMultiplier).ToString();
        }

        public void GrowDifficult()
        {
            // Cycles 1 → 2 → 3 → 1; only the win label is refreshed here.
            _difficultMultiplier++;

            if (_difficultMultiplier > 3)
            {
                _difficultMultiplier = 1;
            }
            _maximumWinningCounterText.text = (_currentBet * 5 * _difficultMultiplier).ToString();
        }

        public void DownDifficult()
        {
            // Cycles 3 → 2 → 1 → 3.
            _difficultMultiplier--;

            if (_difficultMultiplier < 1)
            {
                _difficultMultiplier = 3;
            }
            _maximumWinningCounterText.text = (_currentBet * 5 * _difficultMultiplier).ToString();
        }

        /// <summary>
        /// Rewarded-ad callback. It sets gold to 10 (overwriting rather than adding) and saves,
        /// then resets the bet through AddBet's clamp: from 0, AddBet(10) gives min(10, 100) = 10.
        /// </summary>
        private void OnAddComplited()
        {
            MediatorUnityAnalytics.SendEvent("RV_noMoneyDM", AnalyticEventOnBtnUp.dictionryForAnalityc);
            GameData.GetGameData().CurrentGold = 10;
            GameData.GetGameData().Save();
            _currentBet = 0;
            AddBet(10);

            CheckEnoughGold();

            _notEnoughGoldDialog.SetActive(false);
            _adWatchedDialog.SetActive(true);
        }

        public void ShowAd()
        {
            // Connection and ad readiness are checked first, so each failure gets its own
            // localized dialog before any video is requested.
            if (!AdsManager.IsInternetConection())
            {
                MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"), XLocalization.Get("in-apps-internet-description"));
                return;
            }

            if (!AdsManager.IsReadyRewardedVideoStatic(PrilaVo.AdvertisingManager.UnityPlacementIDs.noMoneyDM))
            {
                MessagesManager.ShowDialog(XLocalization.Get("in-apps-ad-not-found"), XLocalization.Get("in-apps-ad-not-found-description"));
                return;
            }
            
            AdsEventAdapter.ShowRewardedVideo(OnAddComplited, PrilaVo.AdvertisingManager.UnityPlacementIDs.noMoneyDM);
        }

        public void ShowMaxBet()
        {
            _maxBetMessage.SetActive(true);
            // Invoke looks the method up by its string name, so renaming HideMaxBet stops the
            // three-second auto-hide.
            Invoke("HideMaxBet", 3);
        }

        private void HideMaxBet()
        {
            _maxBetMessage.SetActive(false);
        }

        public void CloseDialog()
        {
            _notEnoughGoldDialog.SetActive(false);
            _adWatchedDialog.SetActive(false);
        }

        public void StartDeathMatch()
        {
            // With fewer than 10 gold the fight is refused, and the not-enough-gold dialog is
            // shown instead.
            if (GameData.GetGameData().CurrentGold < 10)
            {
                _notEnoughGoldDialog.SetActive(true);
                return;
            }

            // Slot 0 is the player's character; slots 1 to 5 are filled with random NPCs below.
            var chars = new DZ_RPG_Engine.HumanCharacter[6];
            chars[0] = GameData.GetGameData().MainCharacter;
            int battleIndex = TournamentAdapterStatic.GetCurrentBattleIndex();
            battleIndex += (_difficultMultiplier - 2) * 3;
            battleIndex = Mathf.Clamp(battleIndex, 0, TournamentAsset.Instance.AllBattles.Length - 3);
            var allCharacters = new List<int>();

            // Pools the NPC ids from every battle whose ArenaNum equals the difficulty. Duplicates
            // are kept, so an id listed by several battles is drawn more often; if no battle
            // matches, the pool is empty and indexing into it throws.
            foreach (var battleParameter in TournamentAsset.Instance.AllBattles)
            {
                if (battleParameter.ArenaNum == _difficultMultiplier)
                {
                    allCharacters.AddRange(battleParameter.AllCharacters);
                }
            }

            for (int i = 1; i < chars.Length; i++)
            {
                // Integer Random.Range excludes its upper bound, so each index stays inside the
                // pool; draws are independent, so the same NPC can appear twice.
                chars[i] = DZ_RPG_Engine.RPGObjectsAsset.Instance.Npcs[
                    allCharacters[UnityEngine.Random.Range(0, allCharacters.Count)]].GetHuman(2);
            }

            // The reward base is the bet clamped to [10, 10000] times the difficulty: a bet of 50
            // at difficulty 2 passes 100. The difficulty is also passed as the battle's first
            // argument.
            var battle = new BattleGenerator.BattleSPDeathMatch(_difficultMultiplier,
                new BattleResultHandler(Mathf.Clamp(_currentBet, 10, 10000) * _difficultMultiplier, 0, _difficultMultiplier, 0, false), chars);

            StaticBattleGenerator.Start(battle);
        }

        private void CheckEnoughGold()
        {
            var enoughGold = (GameData.GetGameData().CurrentGold) >= 10;
            // Only the alpha of the button image and label drops to 0.5; the button object itself
            // stays active.
            _btnFight.GetComponent<Image>().color = new Color(1, 1, 1, enoughGold ? 1f : 0.5f);
            var c = _btnFight.GetComponentInChildren<Text>().color;
            c.a = enoughGold ? 1 : 0.5f;
            _btnFight.GetComponentInChildren<Text>().color = c;

            _betPanel.SetActive(enoughGold);
            _betForAdsPanel.SetActive(!enoughGold);
            _biggerRewardText.SetActive(enoughGold);

            // Publishes the shortfall to InAppsManager: 0 when the player can fight, otherwise a
            // fixed 10 regardless of how much gold is held.
            if (enoughGold)
            {
                InAppsManager.difficitGold = 0;
            }
            else
            {
                InAppsManager.difficitGold = 10;
            }
        }
    }
}
