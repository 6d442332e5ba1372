/*
 * Offers one special pack in a popup when the main menu changes between two panel types listed in
 * the inspector. CheckForShowReward is attached to MainMenuManager.ChangedWindow while the
 * component is enabled. It stops after one show per process or when story progress is below 5.
 * Otherwise it draws a random pack from those whose product id is not in the completed
 * non-consumable purchases and opens the pack window with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Framework.Systems;
using GladiatorMainMenu;
using UiManager;
using UnityEngine;

/// <summary>
/// In this file: SpecPackShower.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 특정 화면에서 특정 아이템의 구매 팝업을 출력.

exR : 프리팹.

 */
// ==================================================

public class SpecPackShower : MonoBehaviour
{
    /// <summary>
    /// One inspector rule pairing a source panel type with a destination panel type.
    /// </summary>
    [Serializable]
    class WindowTransition
    {
        [SerializeField]
        PeldaTia.UiManageablePanelType from;
        public PeldaTia.UiManageablePanelType From { get { return from; } }

        [SerializeField]
        PeldaTia.UiManageablePanelType to;
        public PeldaTia.UiManageablePanelType To { get { return to; } }

        [SerializeField]
        SpecialRewardType itemTypeToShow;
        public SpecialRewardType ItemTypeToShow { get { return itemTypeToShow; } }
    }

    /// <summary>
    /// Static, so after the first popup no instance shows another until the process restarts.
    /// </summary>
    static int showCount = 0;
    [SerializeField] RectTransform specPackWindowPrefab;
    [SerializeField] List<WindowTransition> showOnTransitions = new List<WindowTransition>();

    void OnEnable()
    {
        Subscribe();
    }

    void Subscribe()
    {
        MainMenuManager.ChangedWindow += CheckForShowReward;
    }

    void CheckForShowReward(PeldaTia.UiManageablePanelType from, PeldaTia.UiManageablePanelType to)
    {
        if(showCount > 0)
        {
            return;
        }

        if(PlayerDataManager.GetCurrentAccount().StoryProgress < 5)
        {
            return;
        }

        // Only the existence of a matching rule matters: a rule from A to B fires on A to B but
        // not on B to A.
        var targetTransitions = showOnTransitions.Where(x => x.From == from && x.To == to).ToList();

        if (targetTransitions.Count > 0)
        {
            var gData = GameData.GetGameData();
            var complitedNonconIAPS = gData.ComplitedNonConcumeblePurchases;
            List<SpecialRewardType> possibleItems = new List<SpecialRewardType>();
            // Each pack is a candidate while its product id is absent from the completed list.
            if(complitedNonconIAPS.Find(x => x.Equals("com.gg.special.1499")) == null)
            {
                possibleItems.Add(SpecialRewardType.ChampionOfNeapol);
            }
            if (complitedNonconIAPS.Find(x => x.Equals("com.gg.special.3790")) == null)
            {
                possibleItems.Add(SpecialRewardType.ChampionOfRome);
            }
            if (complitedNonconIAPS.Find(x => x.Equals("com.gg.special.7490")) == null)
            {
                possibleItems.Add(SpecialRewardType.GreatGladiatorOfEmperor);
            }

            if(possibleItems.Count < 1)
            {
                return;
            }

            // The int overload of Random.Range excludes the upper bound, so with three candidates
            // the index is 0, 1 or 2.
            var toShow = possibleItems[UnityEngine.Random.Range(0, possibleItems.Count)];
            var typeList = new List<SpecialRewardType>() { toShow };
            MainMenuManager.Inst.ShowWindow(specPackWindowPrefab, new UiPanelArgs()
            {
                specialRewardTypes = typeList
            });
            showCount++;
        }
    }

    void Unsubscribe()
    {
        MainMenuManager.ChangedWindow -= CheckForShowReward;
    }

    void OnDisable()
    {
        Unsubscribe();
    }

    /// <summary>
    /// Adds an entry to the component's context menu in the editor that opens the tournament reward
    /// window with test data.
    /// </summary>
    [ContextMenu("ShowTestReward")]
    void ShowTestReward()
    {
        TournamentRewardWindow.ShowRewardWindow(PlayerDataManager.GetTestReward());
    }
}
