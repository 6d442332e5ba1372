using UnityEngine;
using UnityEngine.UI;

public class ShopItemLigaShower : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _ligasSprites = new Sprite[0];
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Out-of-range indices are ignored and the current sprite stays.
    /// </summary>
    public void Show(int spriteNum)
    {
        if (spriteNum < 0 || spriteNum > _ligasSprites.Length - 1)
            return;

        this.GetComponent<Image>().sprite = _ligasSprites[spriteNum];
    }
}
