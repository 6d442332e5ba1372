/*
 * Shows the shop or inventory widgets that fit the item selected in the shop description, by
 * switching object arrays on and off. Recalc runs on enable and whenever the in-app manager, the
 * selection or player data reports a change. It first hides every array, then turns on the mode
 * arrays and the groups that match the selected item. In inventory mode these are the equipped or
 * equippable objects plus the reskin objects; in shop mode they are the blocked group or an
 * affordability group for the item's currency.
 */
using DZ_RPG_Engine;
using PeldaTia;
using UnityEngine;

/// <summary>
/// In this file: ShopShowObjByStatus.cs
/// </summary>

public class ShopShowObjByStatus : MonoBehaviour
{
    /// <summary>
    /// Regular gold shop states; the blocked state takes precedence over the price check.
    /// </summary>
    [SerializeField] GameObject[] _showGoldEnouth = new GameObject[0];
    [SerializeField] GameObject[] _showGoldDificit = new GameObject[0];
    [SerializeField] GameObject[] _showBlocked = new GameObject[0];

    /// <summary>
    /// Inventory mode only: one of these two groups is shown, depending on whether the main
    /// character carries the item.
    /// </summary>
    [SerializeField] GameObject[] _canEquepe = new GameObject[0];
    [SerializeField] GameObject[] _equeped = new GameObject[0];

    /// <summary>
    /// Shown in inventory mode for ClothArmor items and hidden otherwise.
    /// </summary>
    [SerializeField] GameObject[] canBeReskinned = new GameObject[0];

    /// <summary>
    /// Tournament shop value 1, priced in Champion currency; the Dif array is shown when the
    /// account cannot pay.
    /// </summary>
    [SerializeField] GameObject[] tournament = new GameObject[0];
    [SerializeField] GameObject[] tournamentDif = new GameObject[0];

    /// <summary>
    /// Same as above for value 2, priced in KingChampion currency.
    /// </summary>
    [SerializeField] GameObject[] tournament2 = new GameObject[0];
    [SerializeField] GameObject[] tournament2Dif = new GameObject[0];

    /// <summary>
    /// These follow ShopV2ItemLoader.Mode and are set before the selection checks, so they stay
    /// correct even when no item is selected.
    /// </summary>
    [SerializeField] GameObject[] showShopMode = new GameObject[0];
    [SerializeField] GameObject[] showInventoryMode = new GameObject[0];

    /// <summary>
    /// Runs once before subscribing, so the widgets match the state at enable time; OnDisable
    /// removes the same three handlers.
    /// </summary>
    void OnEnable()
    {
        Recalc();

        InAppsManager.OnEndManager += Recalc;
        ShopItemDescription.OnSelectChanged += Recalc;
        Game.Framework.Systems.PlayerDataManager.OnChangeData += Recalc;
    }

    void OnDisable()
    {
        InAppsManager.OnEndManager -= Recalc;
        ShopItemDescription.OnSelectChanged -= Recalc;
        Game.Framework.Systems.PlayerDataManager.OnChangeData -= Recalc;
    }

    void Recalc()
    {
        // Because everything starts hidden, each branch only needs to turn its own group on, and
        // an early return leaves nothing stale.
        HideAll();

        foreach (var item in showShopMode)
        {
            item.SetActive(ShopV2ItemLoader.Mode == ShopV2ItemLoader.Modes.shop);
        }
        foreach (var item in showInventoryMode)
        {
            item.SetActive(ShopV2ItemLoader.Mode == ShopV2ItemLoader.Modes.inventory);
        }

        if (ShopItemDescription.Inst == null || ShopItemDescription.Inst.ShopBtn == null) return;

        if (ShopV2ItemLoader.Mode == ShopV2ItemLoader.Modes.inventory)
        {
            // Looks up the owned object for the selected shop entry; if none is found, only the
            // mode objects stay visible.
            var item = ItemManagerAsset.GetInvetarRpgObject(ShopItemDescription.Inst.ShopBtn.ShopItem);
            if (item == null) return;

            if (item.CarredBy as HumanCharacter == GameData.GetGameData().MainCharacter)
            {
                foreach (var go in _equeped)
                {
                    go.SetActive(true);
                }
            }
            else
            {
                foreach (var go in _canEquepe)
                {
                    go.SetActive(true);
                }
            }

            var canReskin = item is ClothArmor;

            foreach (var go in canBeReskinned)
            {
                go.SetActive(canReskin);
            }

            return;
        }

        // Blocked entries show only the blocked group and skip the price check.
        if (ShopItemDescription.Inst.ShopBtn.Blocked)
        {
            foreach (var go in _showBlocked)
            {
                go.SetActive(true);
            }

            return;
        }

        // Value 0 is the gold shop. Any value other than 0, 1 or 2 turns on no status group.
        switch(ShopItemDescription.Inst.ShopBtn.ShopItem.TournamentShop)
        {
            case 0:
            {
                // The comparison is strictly greater, so equal price and gold counts as enough:
                // price 100 with 100 gold shows _showGoldEnouth.
                if (ShopItemDescription.Inst.ShopBtn.ShopItem.Price > GameData.GetGameData().CurrentGold)
                {
                    foreach (var go in _showGoldDificit)
                    {
                        go.SetActive(true);
                    }
                }
                else
                {
                    foreach (var go in _showGoldEnouth)
                    {
                        go.SetActive(true);
                    }
                }
                break;
            }
            
            case 1:
            {
                // Affordability is asked of the current account rather than compared here.
                if (!Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().IsEnoughCurrency(Currency.Champion, ShopItemDescription.Inst.ShopBtn.ShopItem.Price))
                {
                    foreach (var go in tournamentDif)
                    {
                        go.SetActive(true);
                    }
                }
                else
                {
                    foreach (var go in tournament)
                    {
                        go.SetActive(true);
                    }
                }
                break;
            }

            case 2:
            {
                if (!Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().IsEnoughCurrency(Currency.KingChampion, ShopItemDescription.Inst.ShopBtn.ShopItem.Price))
                {
                    foreach (var go in tournament2Dif)
                    {
                        go.SetActive(true);
                    }
                }
                else
                {
                    foreach (var go in tournament2)
                    {
                        go.SetActive(true);
                    }
                }

                break;
            }
        }
    }

    void HideAll()
    {
        foreach (var item in showShopMode)
        {
            item.SetActive(false);
        }
        foreach (var item in showInventoryMode)
        {
            item.SetActive(false);
        }

        foreach (var go in _showGoldEnouth)
        {
            go.SetActive(false);
        }
        foreach (var go in _showGoldDificit)
        {
            go.SetActive(false);
        }
        foreach (var go in _showBlocked)
        {
            go.SetActive(false);
        }

        foreach (var go in _canEquepe)
        {
            go.SetActive(false);
        }
        foreach (var go in _equeped)
        {
            go.SetActive(false);
        }

        foreach(var go in tournament)
        {
            go.SetActive(false);
        }
        foreach(var go in tournamentDif)
        {
            go.SetActive(false);
        }
        foreach(var go in tournament2)
        {
            go.SetActive(false);
        }
        foreach(var go in tournament2Dif)
        {
            go.SetActive(false);
        }

        foreach (var go in canBeReskinned)
        {
            go.SetActive(false);
        }
    }
}
