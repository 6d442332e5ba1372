/*
 * Switches a tabbed panel when the pointer is released over this object: the index set in the
 * inspector goes either to the shop tab panel or to the profile window, depending on which target
 * is chosen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BtnSetPanelIndexInShop : MonoBehaviour, IPointerUpHandler
{
    private enum IndexType
    {
        Shop,
        ProfileWindow
    }

    [SerializeField]
    private int _index;

    [SerializeField]
    private IndexType indexType;

    public void OnPointerUp(PointerEventData eventData)
    {
        switch (indexType)
        {
            case IndexType.Shop:
                ShopV2TabPanel.SetPanelIndex(_index);
                break;
            case IndexType.ProfileWindow:
                GladiatorMainMenu.ProfileWindow.SetPanelIndex(_index);
                break;
            default:
                // Only reachable if the serialized value is not one of the two enum members, for
                // example from edited scene data.
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
