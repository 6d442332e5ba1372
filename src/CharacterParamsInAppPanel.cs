/*
 * Shows a popup offering in-app gold when a stat step costs more than the player has left. It
 * displays the shortfall and publishes it to InAppsManager.difficitGold. The money button that was
 * clicked keeps an active sprite until the popup hides or another button replaces it. A click
 * outside the panel hides it, but not while the purchase manager exists or for 0.3 s after it goes
 * away.
 */
using System;

public class CharacterParamsInAppPanel : UnityEngine.MonoBehaviour
{
    public static CharacterParamsInAppPanel Instance;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _inAppPanel;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _amountText;

    [UnityEngine.SerializeField]
    private UnityEngine.Sprite _noMoneyButtonActive;
    [UnityEngine.SerializeField]
    private UnityEngine.Sprite _noMoneyButtonInactive;
    private UnityEngine.UI.Image _noMoneyButton;

    /// <summary>
    /// Grace period in seconds. It is held at 0.3 while InAppsManager.Instance exists, so the click
    /// that closes the store does not also close this panel.
    /// </summary>
    private float _uncloseableTime;
    private void OnEnable()
    {
        Instance = this;
        Hide();
    }

    private void Update()
    {
        if (InAppsManager.Instance != null)
        {
            _uncloseableTime = 0.3f;
        }

        if (_uncloseableTime > 0)
        {
            _uncloseableTime -= UnityEngine.Time.deltaTime;
        }

        if (_uncloseableTime <= 0 && UnityEngine.Input.GetMouseButtonDown(0))
        {
            if (!IsMouseInsidePanel())
            {
                Hide();
            }
        }
    }

    private bool IsMouseInsidePanel()
    {
        var r = ((UnityEngine.RectTransform)_inAppPanel.transform).rect;

        // The screen mouse position is treated as a world point and converted into the panel's
        // local space before testing it against the rect.
        return r.Contains(_inAppPanel.transform.worldToLocalMatrix.MultiplyPoint(UnityEngine.Input.mousePosition));
    }

    public void Show(UnityEngine.Vector2 position, int goldAmount, UnityEngine.UI.Image noMoneyButton)
    {
        InAppsManager.difficitGold = goldAmount;
        if (_noMoneyButton != null)
        {
            _noMoneyButton.sprite = _noMoneyButtonInactive;
        }

        _noMoneyButton = noMoneyButton;
        noMoneyButton.sprite = _noMoneyButtonActive;

        var p = _inAppPanel.GetComponent<UnityEngine.RectTransform>().position;
        // Only the height follows the clicked button; the panel keeps its horizontal position.
        p.y = position.y;
        _inAppPanel.GetComponent<UnityEngine.RectTransform>().position = p;
        _amountText.text = goldAmount.ToString();
        _inAppPanel.SetActive(true);
    }

    private void Hide()
    {
        // Clears the deficit set by Show.
        InAppsManager.difficitGold = 0;
        if (_noMoneyButton != null)
        {
            _noMoneyButton.sprite = _noMoneyButtonInactive;
        }

        _inAppPanel.SetActive(false);
    }
}
