/*
 * Writes the selected shop item's price into this object's Text each time it is enabled; with no
 * selection the text stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedItemPrice : MonoBehaviour
{
    void OnEnable()
    {
        if (ShopItemDescription.Inst == null ||
            ShopItemDescription.Inst.ShopBtn == null)
        {
            return;
        }

        GetComponent<Text>().text = 
            ShopItemDescription.Inst.ShopBtn.ShopItem.Price.ToString();
    }

    void Update()
    {

    }
}
