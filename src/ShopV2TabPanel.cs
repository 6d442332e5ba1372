/*
 * Shows one shop or inventory tab at a time under _windowPanel and keeps the selection in
 * PlayerPrefs under "LastShopTab". The index is static and survives the panel. The setter and
 * SetPanelIndex load the tab and save it, and a static event is raised with the old and new index
 * before the instance is swapped.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// In this file: ShopV2TabPanel.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 상점과 인벤토리의 중간바에 대한 제어.
exR : 프리팹.

 */
// ==================================================

public class ShopV2TabPanel : MonoBehaviour
{
    /// <summary>
    /// Holds -1 only until the first panel of the process starts. OnDestroy then sets it to the
    /// saved tab, so later panels restore it in Start without going through the setter.
    /// </summary>
    static int _currentWindowIndex = -1;
    public int CurrentWindowIndex
    {
        get
        {
            return _currentWindowIndex;
        }
        set
        {
            if (_currentWindowIndex == value) return;

            LoadTargetPanel(value);
            Save(_currentWindowIndex);
        }
    }
    [SerializeField] RectTransform[] _windowsPrefubs = new RectTransform[0];

    [SerializeField] RectTransform _windowPanel;
    private RectTransform _currentWindowInst;

    public static Action<int, int> OnActiveWindowChangedPrevAndCurrent;

    private void Start()
    {
        if (CurrentWindowIndex < 0)
        {
            CurrentWindowIndex = PlayerPrefs.GetInt("LastShopTab", 0);
        }
        else
        {
            LoadTargetPanel(_currentWindowIndex);
        }
    }

    void LoadTargetPanel(int targetPanel)
    {
        if (OnActiveWindowChangedPrevAndCurrent != null)
        {
            OnActiveWindowChangedPrevAndCurrent(_currentWindowIndex, targetPanel);
        }

        // Stored before the prefab is instantiated, so a tab whose Awake reads CurrentWindowIndex,
        // as ShopV2ItemLoader's does, sees the new index.
        _currentWindowIndex = targetPanel;

        if (_currentWindowInst != null)
        {
            Destroy(_currentWindowInst.gameObject);
        }

        if (_currentWindowIndex >= 0 && _currentWindowIndex < _windowsPrefubs.Length)
        {
            _currentWindowInst = Instantiate(_windowsPrefubs[_currentWindowIndex], _windowPanel);
        }
    }

    void OnDestroy()
    {
        _currentWindowIndex = PlayerPrefs.GetInt("LastShopTab", 0);
    }

    void Update()
    {

    }

    public static void SetPanelIndex(int index)
    {
        var span = FindObjectOfType<ShopV2TabPanel>();
        if (span != null)
        {
            span.CurrentWindowIndex = index;
        }
        else
        {
            // With no panel in the scene, the index is only stored and saved; the next panel's
            // Start shows it.
            _currentWindowIndex = index;
            Save(index);
        }
    }

    static void Save(int index)
    {
        // Index 5 is saved as 0, so that tab is never restored from PlayerPrefs.
        if (index == 5)
        {
            PlayerPrefs.SetInt("LastShopTab", 0);
        }
        else
        {
            PlayerPrefs.SetInt("LastShopTab", index);
        }
    }
}
