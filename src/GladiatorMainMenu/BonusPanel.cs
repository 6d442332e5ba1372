/*
 * Lets the player pick cards from the tournament user's pending bonus pack, which is read live
 * from PlayerDataManager on every access. Awake records the card views' positions as three layout
 * slots, binds cards to the pack, subscribes to their selection, wires the buttons and plays a
 * fan-out animation. Selecting a card moves one shared frame onto it. Taking a card applies the
 * bonus, removes it from the pack and lays out the remaining cards between the recorded slots.
 * Picks from a full pack are free and use up an owed pack, smaller packs cost gold, and leaving is
 * allowed only below three cards.
 */
using PeldaTia.Framework.Data.Profiles.Items;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Game.Framework.Systems;
using DZ_RPG_Engine;
using PeldaTia.Framework.Data.Maps.Items;
using PeldaTia.Framework.Data.Models.Items;
using BattleGenerator;
using PeldaTia;

namespace GladiatorMainMenu
{
    public class BonusPanel : MonoBehaviour
    {
        /// <summary>
        /// Instantiated on the first selection and then reused by reparenting.
        /// </summary>
        [SerializeField] private RectTransform selectionFramePrefab;
        private RectTransform selectionFrameInstance;
        /// <summary>
        /// Spawned when the player lacks the gold for a paid pick.
        /// </summary>
        [SerializeField] private RectTransform dificitGoldPanelPrefab;

        /// <summary>
        /// Layout and animation code index views 0 to 2 directly, so the list needs at least three
        /// entries.
        /// </summary>
        [SerializeField] private List<BonusElementView> bonusElements;
        private BonusElementView selected;

        [SerializeField] private Button backButton;
        [SerializeField] private Button takeBonusButton;

        /// <summary>
        /// Entry i is shown while exactly i+1 cards remain.
        /// </summary>
        [SerializeField] private RectTransform[] bonusGoldPanels;

        private List<TournamentBonusProfile> BonusData
        {
            get
            {
                return PlayerDataManager.GetCurrentTournamentUser().LastBonusPackProfiles;
            }
        }

        /// <summary>
        /// World positions captured in Awake and used as layout slots; slot 1 is also the point the
        /// appear animation spreads from.
        /// </summary>
        private List<Vector3> bonusElementPositions = new List<Vector3>();

        void Awake()
        {
            Init();
        }

        void Init()
        {
            InitFields();

            InitBonusElements();
            SubscribeToBonusElements();
            InitCommandButtons();

            UpdateView();
            LaunchAppearAnimation();
        }

        private void InitFields()
        {
            bonusElementPositions.Clear();
            for (int i = 0; i < bonusElements.Count; i++)
            {
                bonusElementPositions.Add(bonusElements[i].transform.position);
            }
        }

        private void InitBonusElements()
        {
            for (int i = 0; i < bonusElements.Count; i++)
            {
                // The view at index i shows pack entry i; views beyond the pack size are cleared
                // and hidden.
                if (i < BonusData.Count)
                {
                    bonusElements[i].Init(BonusData[i]);
                    bonusElements[i].gameObject.SetActive(true);
                }
                else
                {
                    bonusElements[i].Init(null);
                    bonusElements[i].gameObject.SetActive(false);
                }
            }
        }

        private void SubscribeToBonusElements()
        {
            foreach (var item in bonusElements)
            {
                item.OnSelected += OnSelectedBonusElement;
            }
        }

        private void OnSelectedBonusElement(BonusElementView newSelected)
        {
            // The newly clicked view has already marked itself selected; only the previous one
            // needs resetting.
            if (selected != null)
            {
                selected.Deselect();
            }
            selected = newSelected;
            SetSelectionFrame(newSelected);
            UpdateView();
        }

        private void SetSelectionFrame(BonusElementView selected)
        {
            if (selected != null)
            {
                if (selectionFrameInstance != null)
                {
                    selectionFrameInstance.gameObject.SetActive(true);
                    // SetParent keeps the world position by default, so the saved local offset is
                    // reapplied to place the frame the same way on the new card.
                    Vector3 pos = selectionFrameInstance.localPosition;
                    selectionFrameInstance.SetParent(selected.transform);
                    selectionFrameInstance.localPosition = pos;
                }
                else
                {
                    selectionFrameInstance = Instantiate(selectionFramePrefab, selected.transform);
                }
            }
            else
            {
                if (selectionFrameInstance != null)
                {
                    selectionFrameInstance.gameObject.SetActive(false);
                }
            }
            
        }

        private void InitCommandButtons()
        {
            backButton.onClick.AddListener(CloseBonusPanel);
            takeBonusButton.onClick.AddListener(TakeBonus);
        }

        private void LaunchAppearAnimation()
        {
            // Any running tween is cancelled and the value-0 state applied at once, so the first
            // frame does not show full-size cards. When the tween completes, UpdateView snaps the
            // cards to their final slots.
            LeanTween.cancel(gameObject);
            OnAppearAnimationUpdate(0);
            LeanTween.value(gameObject, OnAppearAnimationUpdate, 0, 1, 0.7f).
                setEaseInOutQuart().
                setOnComplete(UpdateView);
        }

        [SerializeField] private float heightAnimation = 100;

        private void OnAppearAnimationUpdate(float value)
        {
            for (int i = 0; i < 3; i++)
            {
                bonusElements[i].transform.localScale = Vector3.one * value;
                // The lift equals 2·heightAnimation·min(value, 1−value): zero at 0 and 1 and
                // peaking at heightAnimation when value is 0.5. With the default 100 and a value
                // of 0.25 the lift is 50. Each card meanwhile moves from slot 1 toward its target
                // position.
                Vector3 offsetUp = Vector3.up * heightAnimation * 2 * Mathf.Abs(0.5f - Mathf.Abs(0.5f - value));
                bonusElements[i].transform.position = bonusElementPositions[1] + (GetElementPosition(i) - bonusElementPositions[1]) * value + offsetUp;
                bonusElements[i].SetAlpha(value);
            }
        }

        /// <summary>
        /// Leaving is allowed only once fewer than three cards remain, so a full pack must be
        /// picked from first.
        /// </summary>
        public void CloseBonusPanel()
        {
            if (BonusData.Count < 3)
            {
                MainMenuManager.Inst.ShowPrevWindow();
            }
        }

        private void TakeBonus()
        {
            if (selected == null || selected.Profile == null)
            {
                return;
            }

            // A pick from a pack of more than two cards uses up one owed pack and costs nothing.
            if (BonusData.Count > 2) { PlayerDataManager.GetCurrentTournamentUser().CountTakeBonusPack--; }

            int price = 0;
            // With two cards left a pick costs 2000 gold. If gold is short, the shortfall is
            // stored for InAppsManager, the deficit panel is spawned and the pick stops with the
            // pack unchanged, e.g. 1500 gold against 2000 records 500.
            if (BonusData.Count == 2)
            {
                price = 2000;
                if (GameData.GetGameData().CurrentGold < price)
                {
                    InAppsManager.difficitGold = price - GameData.GetGameData().CurrentGold;
                    InAppsManager.showDificitGoldMessage = true;

                    Instantiate(dificitGoldPanelPrefab);
                    return;
                }
                else
                {
                    GameData.GetGameData().CurrentGold -= price;
                    GameData.GetGameData().Save();
                    Analytics.Wrappers.UnityAnalytics.MediatorUnityAnalytics.SendEvent(
                        "tournament_buy_card_2");
                }
            }
            // The count is still the value from before this pick, because removal happens later,
            // so at most one of the priced branches runs; the last card costs 4000.
            if (BonusData.Count == 1)
            {
                price = 4000;
                if (GameData.GetGameData().CurrentGold < price)
                {
                    InAppsManager.difficitGold = price - GameData.GetGameData().CurrentGold;
                    InAppsManager.showDificitGoldMessage = true;

                    Instantiate(dificitGoldPanelPrefab);
                    return;
                }
                else
                {
                    GameData.GetGameData().CurrentGold -= price;
                    GameData.GetGameData().Save();
                    Analytics.Wrappers.UnityAnalytics.MediatorUnityAnalytics.SendEvent(
                        "tournament_buy_card_3");
                }
            }
            // The bonus is granted and removed from the pack before saving. Rebuilding the views
            // then shifts the remaining cards to lower view indexes.
            PlayerDataManager.GetCurrentTournamentUser().AddTournamentBonus(selected.Profile);
            PlayerDataManager.GetCurrentTournamentUser().RemoveBonusFromLastPack(selected.Profile);
            PlayerDataManager.SaveProgress();

            InitBonusElements();
            // The old view is deselected only after the rebuild, so its scale returns to normal
            // even if it now shows a different pack entry.
            selected.Deselect();            
            SetSelectionFrame(null);
            selected = null;
            UpdateView();
            // An emptied pack closes the panel; with a count of zero the below-three check in
            // CloseBonusPanel always lets it through.
            if (BonusData.Count < 1)
            {
                CloseBonusPanel();
            }
        }

        private void UnsubscribeToBonusElements()
        {
            foreach (var item in bonusElements)
            {
                item.OnSelected -= OnSelectedBonusElement;
            }
        }

        private void OnDisable()
        {
            // Stops the appear tween when the panel is disabled; its completion callback then
            // never runs, so the cards stay where the tween left them.
            LeanTween.cancel(gameObject);
        }

        private void OnDestroy()
        {
            UnsubscribeToBonusElements();
        }

        private void UpdateView()
        {
            UpdateBonusElementPositions();
            UpdateCommandButtons();
        }

        private void UpdateBonusElementPositions()
        {
            bonusElements[0].transform.position = GetElementPosition(0);
            bonusElements[1].transform.position = GetElementPosition(1);
            bonusElements[2].transform.position = GetElementPosition(2);
        }

        private Vector3 GetElementPosition(int elementIndex)
        {
            // Layout depends on how many cards remain. One card is centred on slot 1, two sit
            // midway between neighbouring slots, and three use their own slots. With two cards the
            // third view is hidden, so slot 0 is only a placeholder for it. An empty pack yields
            // Vector3.zero, and more than three cards throws.
            switch (BonusData.Count)
            {
                case 0:
                    break;
                case 1:
                    return bonusElementPositions[1];
                case 2:
                    if (elementIndex == 0)
                    {
                        return (bonusElementPositions[0] +
                            bonusElementPositions[1]) / 2;
                    }
                    else if (elementIndex == 1)
                    {
                        return (bonusElementPositions[1] +
                           bonusElementPositions[2]) / 2;
                    }
                    else
                    {
                        return bonusElementPositions[0];
                    }
                case 3:
                    if (elementIndex == 0)
                    {
                        return bonusElementPositions[0];
                    }
                    else if (elementIndex == 1)
                    {
                        return bonusElementPositions[1];
                    }
                    else
                    {
                        return bonusElementPositions[2];
                    }
                default:
                    throw new ArgumentException("Too many bonuses stored");
            }
            return Vector3.zero;
        }

        private void UpdateCommandButtons()
        {
            // Uses the same below-three rule as CloseBonusPanel, so the button is hidden whenever
            // it would do nothing.
            backButton.gameObject.SetActive(BonusData.Count < 3);
            UpdateTakeBonusButton();
        }

        private void UpdateTakeBonusButton()
        {
            // Taking requires a selected view that currently holds a profile.
            takeBonusButton.interactable = selected != null && selected.Profile != null;
            for (int i = 0; i < bonusGoldPanels.Length; i++)
            {
                bonusGoldPanels[i].gameObject.SetActive(BonusData.Count == i+1);
            }
        }
    }
}
