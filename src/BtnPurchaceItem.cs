/*
 * Drives one item button in the shop or inventory list. Init must be called once after creation:
 * it fills the icon and name, routes clicks to ShopItemDescription.Select, and picks the
 * background sprite and league badges from the list mode and the item's league requirement.
 * Blocked and ShopItem are later read by whoever handles the selected button. In inventory mode
 * the button also listens to GameData.OnSaved, so its background follows whether the item is
 * currently carried. OnDisable drops that subscription.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BtnPurchaceItem : MonoBehaviour
{
    [SerializeField]
    private Sprite _avalibleSprite;

    [SerializeField]
    private Sprite _unavalibleSprite;

    [SerializeField]
    private Image _iconImage;

    [SerializeField]
    private Text _name;

    [SerializeField]
    private Text _priceText;

    [SerializeField]
    private GameObject _selection;

    [SerializeField]
    private ShopItemLigaShower _avalibleLiga;

    [SerializeField]
    private ShopItemLigaShower _unavalibleLiga;

    /// <summary>
    /// Set only by Init; stays null until then, so ShopItem is only meaningful after Init.
    /// </summary>
    private ItemManagerAsset.Items _shopItem;

    /// <summary>
    /// True only for regular shop items whose required league is above the player's next league;
    /// inventory and tournament items are never blocked.
    /// </summary>
    private bool _blocked = false;
    private Button button;//hack сохранение button, иначе вангуется он! не трогать!

    public ItemManagerAsset.Items ShopItem
    {
        get { return _shopItem; }
    }

    public bool Blocked
    {
        get { return _blocked; }
    }

    #region Unity events

    private void OnDisable()
    {
        GameData.OnSaved -= OnSaved;
    }

    #endregion

    /// <summary>
    /// Re-runs the inventory background rule after every save, so equipping or unequipping
    /// elsewhere updates this button: a carrier present gives the available sprite, none gives the
    /// unavailable one.
    /// </summary>
    private void OnSaved()
    {
        if (ItemManagerAsset.GetInvetarRpgObject(_shopItem).CarredBy != null)
        {
            this.GetComponent<Image>().sprite = _avalibleSprite;
        }
        else
        {
            this.GetComponent<Image>().sprite = _unavalibleSprite;
        }
    }

    /// <summary>
    /// Инициалиция
    /// </summary>
    public void Init(ItemManagerAsset.Items shopItem)
    {
        _shopItem = shopItem;
        _iconImage.sprite = _shopItem.Icon;
        _name.text = XLocalization.Get(_shopItem.ItemName);
        // Each call adds another click listener, and in inventory mode another OnSaved handler, so
        // calling Init twice makes a click select twice.
        button = this.GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            OnItemClick();
        });

        if (shopItem.IsTutorial)
        {
            var comp = gameObject.AddComponent<UiManager.UiManageableElement>();
            comp.Type = PeldaTia.UiManageableElementType.TutorialLockedShopItem;
        }

        // In inventory mode league badges are irrelevant: both are hidden, and the background only
        // reflects whether the item is carried.
        if (ShopV2ItemLoader.Mode == ShopV2ItemLoader.Modes.inventory)
        {
            this.GetComponent<Image>().sprite = _unavalibleSprite;
            _avalibleLiga.gameObject.SetActive(false);
            _unavalibleLiga.gameObject.SetActive(false);
            if (ItemManagerAsset.GetInvetarRpgObject(_shopItem).CarredBy != null)
            {
                this.GetComponent<Image>().sprite = _avalibleSprite;
            }
            GameData.OnSaved += OnSaved;
            return;
        }

        // Any TournamentShop value of 1 or more marks a tournament-currency item, which has no
        // league gate, so it is never blocked.
        if (shopItem.TournamentShop >= 1)
        {
            _avalibleLiga.gameObject.SetActive(false);
            _unavalibleLiga.gameObject.SetActive(false);
            _blocked = false;
            return;
        }

        // Example: current league number 0 and RequiredRating 2 gives 0 + 1 < 2, so the item is
        // blocked; with RequiredRating 1 it is available.
        if (BattleGenerator.TournamentAdapterStatic.GetCurrentLigaNum() + 1 < shopItem.RequiredRating)
        {
            this.GetComponent<Image>().sprite = _unavalibleSprite;
            _avalibleLiga.gameObject.SetActive(false);
            _unavalibleLiga.gameObject.SetActive(true);
            _blocked = true;
        }
        else
        {
            this.GetComponent<Image>().sprite = _avalibleSprite;
            _unavalibleLiga.gameObject.SetActive(false);
            _avalibleLiga.gameObject.SetActive(true);
            _blocked = false;
        }

        // Both badges get the same league sprite index, RequiredRating - 1, and only the active
        // one is visible; Show ignores indexes outside its sprite array.
        _unavalibleLiga.Show(shopItem.RequiredRating - 1);
        _avalibleLiga.Show(shopItem.RequiredRating - 1);        
    }

    public void OnItemClick()
    {
        ShopItemDescription.Inst.Select(this);
    }

    public void Select()
    {
        _selection.SetActive(true);
    }

    public void Deselect()
    {
        _selection.SetActive(false);
    }
}
