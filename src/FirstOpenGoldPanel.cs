/*
 * Offers starter packs once per session when the player has no completed non-consumable purchases.
 * The static Shows counter limits the check to the first Start of any instance, and it only
 * increments on the path where the purchase list was empty. The pack types to offer are collected
 * into a list and passed to the main menu's window for the given prefab, which is opened only if
 * the list is not empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FirstOpenGoldPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject specPackPrefub;

    /// <summary>
    /// Static, so it counts across all instances and resets only when the application restarts.
    /// </summary>
    public static int Shows = 0;

    void Start()
    {
        if (Shows < 1)
        {
            if (GameData.GetGameData().ComplitedNonConcumeblePurchases.Count == 0)
            {
                var list = new List<GladiatorMainMenu.SpecialRewardType>();
                var complited = GameData.GetGameData().ComplitedNonConcumeblePurchases;
                if (complited.Find(x => x.Equals("com.lornemex.gg.start.pack.low")) == null)
                {
                    list.Add(GladiatorMainMenu.SpecialRewardType.StarterPackLow);
                }
                if (complited.Find(x => x.Equals("com.lornemex.gg.start.pack.low")) == null)
                {
                    list.Add(GladiatorMainMenu.SpecialRewardType.StarterPackMedium);
                }
                if (list.Count > 0)
                {
                    GladiatorMainMenu.MainMenuManager.Inst.
                        ShowWindow(specPackPrefub.GetComponent<RectTransform>(),
                        new UiManager.UiPanelArgs
                        {
                            specialRewardTypes = list
                        });
                }
                // Only counted when the purchase list was empty; otherwise later instances keep
                // checking.
                Shows++;
            }
        }
    }
}
