/*
 * Holds the single current shop selection and notifies listeners of it. A button's click calls
 * Select, which turns off the previous button's highlight and highlights the new one. Select then
 * raises OnSelectChanged, dresses the preview character in a new object made from the item, and
 * moves the armory camera to suit the item type. Deselect clears the selection, and disabling this
 * object also deselects. Inst is set in Start, so clicks before Start find it null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemDescription : MonoBehaviour
{
    public static ShopItemDescription Inst = null;

    /// <summary>
    /// A public delegate field, so other code may raise it directly, as equipping does.
    /// </summary>
    public static Action OnSelectChanged;

    private BtnPurchaceItem _shopBtn;

    // Use this for initialization
    void Start()
    {
        Inst = this;
        SetCameraPos();
    }

    private void OnDisable()
    {
        Deselect();
    }

    public BtnPurchaceItem ShopBtn
    {
        get { return _shopBtn; }
    }

    public void Select(BtnPurchaceItem shopBtn)
    {
        if (_shopBtn != null)
        {
            _shopBtn.Deselect();
        }

        _shopBtn = shopBtn;
        _shopBtn.Select();

        // Removing the previous preview before dressing keeps only the newly selected item on the
        // character.
        StaticCharacterCustomizator.Unload();

        if(OnSelectChanged != null)
            OnSelectChanged();

        // Listeners run before the new preview is dressed, but they already see the new ShopBtn.
        if (_shopBtn != null)
        {
            // A fresh object is generated for previewing rather than taking an owned one, so
            // selecting alone does not touch the inventory.
            var newCloth = ItemManagerAsset.GenerateRpgObject(Inst.ShopBtn.ShopItem);
            StaticCharacterCustomizator.ClothObject(newCloth);
        }

        SetCameraPos();
    }

    public void Deselect()
    {
        if (_shopBtn != null)
        {
            _shopBtn.Deselect();
        }

        _shopBtn = null;

        StaticCharacterCustomizator.Unload();

        if(OnSelectChanged != null)
            OnSelectChanged();
    }

    private void SetCameraPos()
    {
        // With no selection the armor camera is used as the default view.
        if (_shopBtn == null)
        {
            ArmoryMenuCameraController.Instance.OnArmorCamera();
            return;
        }

        // Item types not listed here leave the camera where it was.
        switch (_shopBtn.ShopItem.ItemInnerType)
        {
            case ItemType.oneHand:
                ArmoryMenuCameraController.Instance.OnOneHandWeaponCamera();
                break;
            case ItemType.twoHand:
                ArmoryMenuCameraController.Instance.OnTwoHandWeaponCamera();
                break;
            case ItemType.shield:
                ArmoryMenuCameraController.Instance.OnShieldCamera();
                break;
            case ItemType.armor:
                ArmoryMenuCameraController.Instance.OnArmorCamera();
                break;
        }
    }
}
