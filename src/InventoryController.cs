/*
 * Handles the equip and repaint buttons for the item selected in ShopItemDescription while the
 * list shows the player's inventory. Both buttons read the selected button's item and look up the
 * matching owned object rather than creating a new one. Equip dresses the character, plays a sound
 * by item type, saves the customizer and raises OnSelectChanged so listening panels refresh.
 * Repaint opens the repaint panel with that object as its argument.
 */
using DZ_RPG_Engine;
using Game.GladiatorMain._1_Scripts;
using GG_Audio;
using GladiatorMainMenu;
using UiManager;
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : MonoBehaviour
{
    [SerializeField]
    private Button _equipBtn;

    [SerializeField]
    private Button reskinButton;

    [SerializeField]
    private RectTransform repaintPanel;

    // Use this for initialization
    void Start()
    {
        _equipBtn.onClick.AddListener(() =>
        {
            Eqip();
        });
        reskinButton.onClick.AddListener(Repaint);
    }

    private void Eqip()
    {
        // Unloading first means the preview shows exactly the equipped item, not the shop preview
        // on top of it.
        StaticCharacterCustomizator.Unload();

        var newItem = ItemManagerAsset.GetInvetarRpgObject(ShopItemDescription.Inst.ShopBtn.ShopItem);
        StaticCharacterCustomizator.ClothObject(newItem);

        // Armor and shields share one sound; every other item type, including weapons, uses the
        // weapon sound.
        switch (newItem.ConvertToItemType())
        {
            case ItemType.armor:
            case ItemType.shield:
                AudioEffectAsset.Inst.Play(AudioEffectsTypes.equipArmor);
                break;
            default:
                AudioEffectAsset.Inst.Play(AudioEffectsTypes.equipWeapon);
                break;
        }
        StaticCharacterCustomizator.Save();
        
        // Raised by hand because equipping does not change the selection, yet listeners need to
        // redraw.
        if (ShopItemDescription.OnSelectChanged != null)
            ShopItemDescription.OnSelectChanged();
    }

    private void Repaint()
    {
        var newItem = ItemManagerAsset.GetInvetarRpgObject(ShopItemDescription.Inst.ShopBtn.ShopItem);
        MainMenuManager.Inst.ShowWindow(repaintPanel, new UiPanelArgs { selectedItem = newItem });
    }
}
