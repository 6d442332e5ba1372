/*
 * Fills its own transform with one purchase-button prefab per item, in one of two modes. Shop mode
 * lists items not yet bought, filtered by type and tournament flag; inventory mode lists items
 * already bought. Awake reads the current tab of the ShopV2TabPanel under the same root and maps
 * it to a mode, type filters and a tournament flag held in static fields. Load then clears earlier
 * buttons and builds the list. ShopShowObjByStatus reads the static Mode to pick its widgets.
 */
using System.Collections.Generic;
using System.Linq;
using DZ_RPG_Engine;
using UnityEngine;

/// <summary>
/// In this file: ShopV2ItemLoader.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 상점 창의 아이템 로딩. 

exR : 프리팹.

 */
// ==================================================

public class ShopV2ItemLoader : MonoBehaviour
{
    public enum Modes
    {
        shop,
        inventory
    }
    /// <summary>
    /// Static, so the last loader to wake decides the mode for every reader.
    /// </summary>
    static Modes _mode = Modes.shop;
    public static Modes Mode { get { return _mode; } }
    static ItemType[] Filters = new ItemType[0];
    static bool TournamentShop = false;

    [SerializeField] BtnPurchaceItem _prefubForShop;
    [SerializeField] RectTransform _prefubForInventory;

    List<GameObject> _loadedItems = new List<GameObject>();

    void Awake()
    {
        // Reset on each wake, so only tab 3 turns the tournament listing on.
        TournamentShop = false;

        // Without a tab panel the index stays 0, which the switch sends to inventory mode.
        var tab = transform.root.GetComponentInChildren<ShopV2TabPanel>();
        int currentTabIndex = 0;
        if (tab != null)
        {
            currentTabIndex = tab.CurrentWindowIndex;
        }

        switch (currentTabIndex)
        {
            // 토너먼트 상점
            case 3:
            {
                _mode = Modes.shop;
                Filters = new ItemType[]{ ItemType.oneHand , ItemType.twoHand, ItemType.shield, ItemType.armor }; 
                TournamentShop = true;
                break;
            }
            // 일반 검
            case 4:
            {
                _mode = Modes.shop;
                Filters = new ItemType[]{ ItemType.oneHand , ItemType.twoHand }; 
                break;
            }
            // 일반 방어구
            case 5:
            {
                _mode = Modes.shop;
                Filters = new ItemType[]{ ItemType.shield , ItemType.armor }; 
                break;
            }
            // Covers tabs 0, 1 and 2 and any other index.
            default:
            {
                _mode = Modes.inventory;
                Filters = new ItemType[]{ ItemType.oneHand , ItemType.twoHand , ItemType.shield, ItemType.armor }; 
                break;
            }
        }

        Load();
    }

    void Load()
    {
        foreach (var item in _loadedItems)
        {
            // Entries may already be destroyed; destroyed Unity objects compare equal to null.
            if (item != null)
            {
                Destroy(item);
            }
        }
        _loadedItems.Clear();

        switch(_mode)
        {
            case Modes.shop:
            {
                LoadShopMode();
                break;
            }
            case Modes.inventory:
            {
                LoadInvetoryMode();
                break;
            }
        }
    }

    void LoadShopMode()
    {
        List<ItemManagerAsset.Items> tLoaded = new List<ItemManagerAsset.Items>();
        foreach (var item in ItemManagerAsset.Instance.AllItems)
        {
            // The tournament listing keeps only entries with a non-zero TournamentShop value, and
            // the regular listing keeps only zero ones.
            if(TournamentShop)
            {
                if (item.TournamentShop == 0)
                {
                    continue;
                }
            }
            else
            {
                if (item.TournamentShop != 0)
                {
                    continue;
                }
            }

            if (!FilterCopetetive(item.ItemInnerType))
            {
                continue;
            }

            if (OlreadyPurchased(item))
            {
                continue;
            }

            tLoaded.Add(item);
        }

        tLoaded = tLoaded.OrderBy(x => x.Price).ToList();
        // LINQ OrderBy is stable, so this second sort ranks by required rating and keeps price
        // order within equal ratings. Ratings 2, 1, 1 with prices 50, 90, 30 end as (1, 30), (1,
        // 90), (2, 50).
        tLoaded = tLoaded.OrderBy(x => x.RequiredRating).ToList();

        foreach (var item in tLoaded)
        {
            var tInst = Instantiate(_prefubForShop, transform);
            _loadedItems.Add(tInst.gameObject);
            tInst.Init(item);
        }
    }

    void LoadInvetoryMode()
    {
        List<ItemManagerAsset.Items> tLoaded = new List<ItemManagerAsset.Items>();

        foreach (var item in ItemManagerAsset.Instance.AllItems)
        {
            // Inventory mode lists every bought item, regardless of Filters or the tournament
            // flag.
            if (!OlreadyPurchased(item))
            {
                continue;
            }

            tLoaded.Add(item);
        }

        // Most expensive first.
        tLoaded = tLoaded.OrderByDescending(x => x.Price).ToList();

        foreach (var item in tLoaded)
        {
            var tInst = Instantiate(_prefubForShop, transform);
            _loadedItems.Add(tInst.gameObject);
            tInst.Init(item);
        }
    }

    bool FilterCopetetive(ItemType iType)
    {
        // Linear scan; an empty filter array rejects every type.
        foreach(var item in Filters)
        {
            if (item == iType)
            {
                return true;
            }
        }

        return false;
    }

    bool OlreadyPurchased(ItemManagerAsset.Items item)
    {
        var gameData = GameData.GetGameData();

        foreach (var i in gameData.GetPurchasedItems())
        {
            // A bought record matches an entry when its converted item type equals the entry's
            // type and its appearance equals the entry's SubType.
            if (item.ItemInnerType == ExtensionItemType.ConvertToItemType(i) &&
                item.SubType == i.Appearance)
            {
                return true;
            }
        }

        return false;
    }

}
