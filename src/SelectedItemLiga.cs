/*
 * Shows the league sprite of the currently selected shop item, set each time this object is
 * enabled. The sprite index is RequiredRating - 1, so rating 1 uses the first sprite. The rating
 * must lie between 1 and the array length.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedItemLiga : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _ligasSprites = new Sprite[0];

    void OnEnable()
    {
        if (ShopItemDescription.Inst == null ||
            ShopItemDescription.Inst.ShopBtn == null)
        {
            return;
        }

        this.GetComponent<Image>().sprite =
            _ligasSprites[ShopItemDescription.Inst.ShopBtn.ShopItem.RequiredRating - 1];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
