using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// In this file: ShopV2TabBtn.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 중간 바 버튼 에 대한 클릭 이벤트를 핸들링.

 */
// ==================================================

public class ShopV2TabBtn : MonoBehaviour, IPointerUpHandler
{
    public int Index;

    [SerializeField]
    private Sprite _activeSprite, _passiveSprite;

    Image _img;

    /// <summary>
    /// The sprite is set only when the tab changes, so a button created after the last change keeps
    /// its default sprite until the next one.
    /// </summary>
    void Awake()
    {
        ShopV2TabPanel.OnActiveWindowChangedPrevAndCurrent += OnWindowChanged;
        _img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        ShopV2TabPanel.OnActiveWindowChangedPrevAndCurrent -= OnWindowChanged;
    }

    /// <summary>
    /// Tab selection runs on pointer up, not on click, and expects a ShopV2TabPanel among the
    /// parents.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        GetComponentInParent<ShopV2TabPanel>().CurrentWindowIndex = Index;
    }

    void OnWindowChanged(int prevWindow, int currentWindow)
    {
        if (currentWindow == Index)
        {
            _img.sprite = _activeSprite;
        }
        else
        {
            _img.sprite = _passiveSprite;
        }
    }
}
