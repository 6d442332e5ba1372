/*
 * Drives the tournament lobby window. On Start it does one of three things: it sends the player
 * back when no tournament time is left, it opens the bonus-choice window when a pack is owed, or
 * it fills the view and wires the battle button and header listener. The stats shown combine the
 * main player's character model, self-targeted tournament bonuses and active tournament boosters.
 * A battle press requests enemies asynchronously, and the callback builds the fighters with the
 * player first, starts the battle and spends one energy. The loadingEnemies and disableStartButton
 * flags are shared by the button handler, the load callback and Back.
 */
using Analytics.Wrappers.UnityAnalytics;
using BattleGenerator;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Maps.Items;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles.Items;
using System;
using System.Collections.Generic;
using UiManager;
using UnityEngine;
using UnityEngine.UI;
using XLocalize;

namespace GladiatorMainMenu
{
    public class BattleRoyaleWindow : UiManageablePanel, IBackHandler
    {
        [SerializeField] private Button toBattleButton;
        [SerializeField] private Image arenaIcon;
        [SerializeField] private Text strengthText;
        [SerializeField] private Text healthText;
        [SerializeField] private Text enduranceText;
        [SerializeField] private Text defenceText;
        [SerializeField] private Text descriptionText;
        /// <summary>
        /// Opened by the energy header element or by a battle press with no energy; Back hides it
        /// before it allows navigation.
        /// </summary>
        [SerializeField] private RectTransform moreTicketsPanel;
        /// <summary>
        /// Window prefab handed to MainMenuManager instead of initialising this window when bonus
        /// picks are still owed.
        /// </summary>
        [SerializeField] private RectTransform chooseBonusPanelPrefab;
        [SerializeField] private RectTransform bigBlackLoaderPanel;
        /// <summary>
        /// Receives the localized points-to-next-bonus message built in UpdateBonusDownCountText.
        /// </summary>
        [SerializeField] private Text bonusDounCountText;
        /// <summary>
        /// Applied to a stat text once at least one booster exists for that stat; nothing in this
        /// class resets the color afterwards.
        /// </summary>
        [SerializeField] Color astrologyColor;

        /// <summary>
        /// True from LoadEnemies until OnEnemiesLoaded finishes; it blocks the battle button and
        /// Back, and UpdateLoadingPanel mirrors it onto the loader.
        /// </summary>
        private bool loadingEnemies;
        /// <summary>
        /// Two-second lockout set after each accepted battle press and cleared by UnlockStartButton
        /// through Invoke.
        /// </summary>
        private bool disableStartButton;

        private void Start()
        {
            // With no time left, the dialog's confirm returns to the previous window; Init and
            // Subscribe are skipped, so the window stays unwired.
            if (PlayerDataManager.AvailableTournamentTimeLeft() <= 0)
            {
                MessagesManager.ShowDialog(
                    XLocalization.Get("Tournament@nextturnament@head"),
                    XLocalization.Get("Tournament@nextturnament"),
                    XLocalization.Get("purchaseOkeyButton"),
                    BackButtonOnClick
                    );
                return;
            }
            // Owed bonus picks take priority over the lobby: the chooser window opens and this
            // window is never initialised or subscribed.
            if (PlayerDataManager.GetCurrentTournamentUser().CountTakeBonusPack > 0)
            {
                if (PlayerDataManager.GetCurrentTournamentUser().LastBonusPackProfiles.Count < 3)
                {
                    // A pack with fewer than three cards left is discarded and replaced by three
                    // fresh bonuses, and progress is saved before the chooser opens.
                    PlayerDataManager.GetCurrentTournamentUser().
                        ClearLastBonusPack();
                    List<TournamentBonusProfile> bonuses = PlayerDataManager.GenerateTournamentBonus(3);
                    PlayerDataManager.GetCurrentTournamentUser().
                        SetLastBonusPack(bonuses);
                    PlayerDataManager.SaveProgress();
                }
                ShowChooseBonusPanel();
                return;
            }
            // Sent only when the lobby actually opens, tagged with the tournament id.
            MediatorUnityAnalytics.SendEvent(string.Format("start_tournament_{0}", PlayerDataManager.GetProfileTournament().Id));

            Init();
            Subscribe();
        }

        private void ShowChooseBonusPanel()
        {
            MainMenuManager.Inst.ShowWindow(
                chooseBonusPanelPrefab);
        }

        private void Init()
        {
            FixHeader();
            UpdateView();
            InitCommandButtons();
        }

        private void FixHeader()
        {
            MainMenuManager.Inst.SetHeaderTitle(PlayerDataManager.GetProfileTournament().Name);
        }

        private void UpdateView()
        {
            UpdateArenaParams();
            UpdateLoadingPanel();
        }

        private void UpdateArenaParams()
        {
            UpdateArenaIcon();
            UpdateCharacteristics();
            UpdateBonusDownCountText();
            UpdateArenaDescription();
        }

        private void UpdateArenaIcon()
        {
            arenaIcon.sprite = PlayerDataManager.GetProfileTournament().GetSprite(
                      PeldaTia.Framework.Data.Properties.SpriteUsageTypes.Big);
        }

        private void UpdateArenaDescription()
        {
            // Description holds a localization key rather than display text.
            descriptionText.text = XLocalization.Get(PlayerDataManager.GetProfileTournament().Description);
        }

        private void UpdateCharacteristics()
        {
            // Each stat is the base value plus the player's self-targeted tournament bonus. That
            // sum is then passed through every matching booster in turn, with each GetBoostValue
            // receiving the previous result; the fraction is truncated only for display.
            float strength = PlayerDataManager.GetProfileMainPlayer().CharacterModel.Strength;
            strength += PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(
                TargetType.SelfPlayer, StatType.Strength);
            foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentStrengPlayer))
            {
                strength = item.BoosterProfile.BoosterModel.GetBoostValue(strength);
                strengthText.color = astrologyColor;
            }
            strengthText.text = ((int)strength).ToString();

            float health = PlayerDataManager.GetProfileMainPlayer().CharacterModel.Health;
            health += PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(
                TargetType.SelfPlayer, StatType.Health);
            foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentHealthPlayer))
            {
                health = item.BoosterProfile.BoosterModel.GetBoostValue(health);
                healthText.color = astrologyColor;
            }
            // Health is displayed scaled by ten, e.g. a combined 12.35 shows as 123.
            healthText.text = ((int)(health * 10)).ToString();

            float endurance = PlayerDataManager.GetProfileMainPlayer().CharacterModel.Endurance;
            endurance += PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(
                TargetType.SelfPlayer, StatType.Endurance);
            foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentEndurancePlayer))
            {
                endurance = item.BoosterProfile.BoosterModel.GetBoostValue(endurance);
                enduranceText.color = astrologyColor;
            }
            enduranceText.text = ((int)endurance).ToString();

            // Defence has no base from the character model; it starts at zero, so it shows only
            // the tournament bonus and the booster effect.
            float defence = 0;
            defence += PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(
                TargetType.SelfPlayer, StatType.PassiveSavingChance);
            foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentPassiveBlockPlayer))
            {
                defence = item.BoosterProfile.BoosterModel.GetBoostValue(defence);
                defenceText.color = astrologyColor;
            }
            
            defenceText.text = ((int)defence).ToString();
        }

        private void UpdateBonusDownCountText()
        {
            int currentPoints = PlayerDataManager.GetCurrentTournamentUser().CountPoint;
            int downCount = PointsLeftForBonus(currentPoints);
            // The localized template must contain the {[downcount]} placeholder, or the text
            // appears without the count.
            bonusDounCountText.text = XLocalization.Get("Tournament@forkill15").
                Replace("{[downcount]}", downCount.ToString());
        }

        /// <summary>
        /// Points still needed for the next bonus on a fixed ladder: thresholds at 1, 6 and 16
        /// points, then every 15 beyond 16. Examples: 0 gives 1, 4 gives 2, 10 gives 6, 16 gives
        /// 15, 30 gives 1.
        /// </summary>
        private int PointsLeftForBonus(int currentPoints)
        {
            if (currentPoints == 0)
            {
                return 1;
            }
            if (currentPoints >= 1 && currentPoints < 6)
            {
                return 6 - currentPoints;
            }
            if (currentPoints >= 6 && currentPoints < 16)
            {
                return 16 - currentPoints;
            }
            // Beyond 16 the remainder repeats every 15 points, so 31 and 46 each restart at 15.
            return 15 - (currentPoints - 16) % 15;
        }

        private void UpdateLoadingPanel()
        {
            bigBlackLoaderPanel.gameObject.SetActive(loadingEnemies);
        }

        private void InitCommandButtons()
        {
            toBattleButton.onClick.AddListener(ToBattleButtonOnClick);
        }

        private void Subscribe()
        {
            // Added only on the Init path; OnDestroy removes it.
            MainMenuManager.Inst.OnClickHeaderElement += CheckClickedHeaderElement;
        }

        private void CheckClickedHeaderElement(HeaderElementType headerElementType)
        {
            if (headerElementType == HeaderElementType.EnergyBar)
            {
                ShowMoreTicketsPanel();
            }
        }

        private void Unsubscribe()
        {
            // The manager may already be gone when this window is torn down, so the removal is
            // skipped then. Removing a handler that was never added, as on Start's early-return
            // paths, has no effect.
            if (MainMenuManager.Inst != null)
            {
                MainMenuManager.Inst.OnClickHeaderElement -= CheckClickedHeaderElement;
            }
        }

        private void ShowMoreTicketsPanel()
        {
            moreTicketsPanel.gameObject.SetActive(true);
        }

        private void ToBattleButtonOnClick()
        {
            // Ignores presses while enemies load or within two seconds of the last accepted press.
            if (loadingEnemies || disableStartButton)
            {
                return;
            }
            int energy = PlayerDataManager.GetCurrentTournamentUser().CurrentEnergy;
            // With no energy the tickets panel opens instead; the fight counter and the lockout
            // stay unchanged.
            if (energy < 1) { ShowMoreTicketsPanel(); return; }

            LoadEnemies();
            // The event uses the counter plus one before the increment, so it matches the new
            // value, e.g. a counter of 2 logs start_battle_3 and then becomes 3.
            MediatorUnityAnalytics.SendEvent(string.Format("tournament_{1}_start_battle_{0}", 
                PlayerDataManager.CurrentTournamentFight + 1, PlayerDataManager.GetProfileTournament().Id));
            PlayerDataManager.CurrentTournamentFight++;
            disableStartButton = true;
            // Invoke finds the method by its name string, so renaming UnlockStartButton would
            // silently stop the unlock.
            Invoke("UnlockStartButton", 2f);
        }

        void UnlockStartButton()
        {
            disableStartButton = false;
        }

        private void LoadEnemies()
        {
            // The flag and loader are set before the enemy request, which reports back through
            // OnEnemiesLoaded.
            loadingEnemies = true;
            UpdateLoadingPanel();
            PlayerDataManager.GetCurrentTournamentEnemy(OnEnemiesLoaded);
        }

        /// <summary>
        /// Builds the fighters from the enemy list with the current user inserted at index 0, which
        /// changes the passed list in place. Index 0 is therefore the player: only it gets
        /// boosters, and it is spawned with true as GetHumanCharacter's second argument.
        /// </summary>
        private void OnEnemiesLoaded(List<TournamentProgress> players)
        {       
                List<HumanCharacter> summoners = new List<HumanCharacter>();
                players.Insert(0, PlayerDataManager.GetCurrentTournamentUser());
                for (int i = 0; i < players.Count; i++)
                {
                var player = players[i];
                // These start from the participant's own self-targeted bonuses, not base stats;
                // the base comes from the spawned character below.
                float strange = player.GetBonusAmount(TargetType.SelfPlayer, StatType.Strength);
                float health = player.GetBonusAmount(TargetType.SelfPlayer, StatType.Health);
                float endurance = player.GetBonusAmount(TargetType.SelfPlayer, StatType.Endurance);
                float block = player.GetBonusAmount(TargetType.SelfPlayer, StatType.PassiveSavingChance);
                if (i == 0)
                {
                    foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentStrengPlayer))
                    {
                        strange = item.BoosterProfile.BoosterModel.GetBoostValue(strange);
                    }
                    foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentHealthPlayer))
                    {
                        health = item.BoosterProfile.BoosterModel.GetBoostValue(health);
                    }
                    foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentEndurancePlayer))
                    {
                        endurance = item.BoosterProfile.BoosterModel.GetBoostValue(endurance);
                    }
                    foreach (var item in PlayerDataManager.GetBoosterProperty(BoosterType.TournamentPassiveBlockPlayer))
                    {
                        block = item.BoosterProfile.BoosterModel.GetBoostValue(block);
                    }
                }
                // Every other participant's Others-targeted bonuses add to this one, e.g. with two
                // opponents holding Others strength amounts of -2 each, this participant gets -4.
                // The reference check skips the participant's own entry.
                foreach (var mine in players)
                {
                    if (mine != player)
                    {
                        strange += mine.GetBonusAmount(TargetType.Others, StatType.Strength);
                        health += mine.GetBonusAmount(TargetType.Others, StatType.Health);
                        endurance += mine.GetBonusAmount(TargetType.Others, StatType.Endurance);
                        block += mine.GetBonusAmount(TargetType.Others, StatType.PassiveSavingChance);
                    }
                }
                HumanCharacter hum = AdapterDataToRpg.SpawnerRpgObjectsByDataBase.GetHumanCharacter(
                    player.CharacterProfile, i == 0);
                hum.MaxSterngth += strange;
                hum.MaxHealth += health;
                hum.MaxEndurence += endurance;
                hum.MaxPassiveBlock += block;


                // After bonuses, strength, health and endurance are floored at 10 and passive
                // block at 0, so negative bonuses cannot push a fighter below these values.
                if (hum.MaxSterngth < 10)
                {
                    hum.MaxSterngth = 10;
                }
                if (hum.MaxHealth < 10)
                {
                    hum.MaxHealth = 10;
                }
                if (hum.MaxEndurence < 10)
                {
                    hum.MaxEndurence = 10;
                }
                if (hum.MaxPassiveBlock < 0)
                {
                    hum.MaxPassiveBlock = 0;
                }

                    hum.Name = player.DisplayName;
                    summoners.Add(hum);
                }

                // Fighters are passed in build order with the player first; special-arena boosters
                // are attached separately.
                BattleRoyalStartParams startParams =
                new BattleRoyalStartParams(4,
                    new BattleRoyalResultHandler(
                        0, 0,
                        1, 0, false),
                    summoners.ToArray());
                startParams.BoosterProfiles = PlayerDataManager.GetBoosterProperty(BoosterType.TournamentSpecialArena);

                // The event carries an empty payload, so only its name is recorded.
                CloudSaver.SendCustomEventHistory("start_tournament_fight", new Dictionary<string, object>());

                StaticBattleGenerator.Start(startParams);

                // Energy is spent and progress saved only after the battle has been started, so a
                // load that never calls back costs no energy.
                loadingEnemies = false;
                PlayerDataManager.RemoveTournamentEnergyUser(1);
                PlayerDataManager.SaveProgress();
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }

        /// <summary>
        /// Also used as the confirm callback of the out-of-time dialog in Start.
        /// </summary>
        public void BackButtonOnClick()
        {
            MainMenuManager.Inst.ShowPrevWindow();
        }

        /// <summary>
        /// Returns false when this window blocks or consumes the back action: while enemies load,
        /// or when it has just closed an open tickets panel. Otherwise it returns true.
        /// </summary>
        public bool Back()
        {
            if (loadingEnemies)
            {
                return false;
            }
            if (moreTicketsPanel.gameObject.activeInHierarchy)
            {
                moreTicketsPanel.gameObject.SetActive(false);
                return false;
            }
            return true;
        }
    }
}
