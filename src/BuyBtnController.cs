/*
 * Handles the two purchase buttons for the item selected in ShopItemDescription. Buy removes the
 * price in the currency chosen by the item's TournamentShop value. It then creates a new item
 * object, stores it as purchased, dresses the preview character, saves, removes the item's button
 * and clears the selection. The deficit button either opens the in-app purchase prefab with the
 * missing gold amount or switches to another shop tab. Init runs on enable and on every selection
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyBtnController : MonoBehaviour
{
    [SerializeField]
    private Button _buyBtn;

    [SerializeField]
    private Button _buyGoldBtn;

    [SerializeField]
    private Transform _prefubInapForDificitGold;

    // Use this for initialization
    void Start()
    {
        _buyBtn.onClick.AddListener(() =>
        {
            BuyItemClick();
        });

        _buyGoldBtn.onClick.AddListener(() =>
        {
            BuyDificitGoldClick();
        });
    }

    private void OnEnable()
    {
        Init();
        // Subscribed while enabled so selection changes made in ShopItemDescription reach this
        // controller.
        ShopItemDescription.OnSelectChanged += Init;
    }

    private void OnDisable()
    {
        ShopItemDescription.OnSelectChanged -= Init;
    }

    private void Init()
    {
        if (ShopItemDescription.Inst == null ||
            ShopItemDescription.Inst.ShopBtn == null || 
            ShopItemDescription.Inst.ShopBtn.Blocked)
        {
            return;
        }
    }

    private void BuyItemClick()
    {
        // Both click handlers assume a button is selected; ShopItemDescription.Inst.ShopBtn being
        // null here would throw.
        MediatorUnityAnalytics.SendEvent("Market_Buy_" + ShopItemDescription.Inst.ShopBtn.ShopItem.ItemName, AnalyticEventOnBtnUp.dictionryForAnalityc);
        // The current preview is unloaded before the new item is put on, so ClothObject starts
        // from an empty state.
        StaticCharacterCustomizator.Unload();

        // 0 charges regular gold, 1 the silver fight currency, 2 the gold fight currency; any
        // other value charges nothing.
        switch (ShopItemDescription.Inst.ShopBtn.ShopItem.TournamentShop)
        {
            case 0:
                GameData.GetGameData().CurrentGold -= ShopItemDescription.Inst.ShopBtn.ShopItem.Price;
                break;
            case 1:
                Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().RemoveCurrency(PeldaTia.Currency.SilverFight, ShopItemDescription.Inst.ShopBtn.ShopItem.Price);
                break;
            case 2:
                Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().RemoveCurrency(PeldaTia.Currency.GoldFight, ShopItemDescription.Inst.ShopBtn.ShopItem.Price);
                break;
        }

        var newItem = ItemManagerAsset.GenerateRpgObject(ShopItemDescription.Inst.ShopBtn.ShopItem);
        GameData.GetGameData().AddPurchasedItem(newItem);
        StaticCharacterCustomizator.ClothObject(newItem);
        // Progress and customizer state are both saved only after the item has been added and
        // worn.
        Game.Framework.Systems.PlayerDataManager.SaveProgress();
        StaticCharacterCustomizator.Save();
        // Destroy takes effect at the end of the frame, so Deselect below can still call Deselect
        // on this button.
        Destroy(ShopItemDescription.Inst.ShopBtn.gameObject);
        ShopItemDescription.Inst.Deselect();
    }

    private void BuyDificitGoldClick()
    {
        if (ShopItemDescription.Inst.ShopBtn.ShopItem.TournamentShop == 0)
        {
            // Example: price 500 with 320 gold in hand gives a shortfall of 180 for the purchase
            // window.
            InAppsManager.difficitGold =
                ShopItemDescription.Inst.ShopBtn.ShopItem.Price - GameData.GetGameData().CurrentGold;

            InAppsManager.showDificitGoldMessage = true;

            Instantiate(_prefubInapForDificitGold);

        }
        else
        {
            // Tournament-currency items open shop tab 2 instead of the gold purchase window.
            ShopV2TabPanel.SetPanelIndex(2);
        }
    }
}
