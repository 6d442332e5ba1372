/*
 * Shows one tab of a profile window at a time by instantiating the chosen prefab into a container,
 * and keeps the choice in PlayerPrefs under "LastProfileWindowTab". The index is static, so it
 * outlives the window. The CurrentWindowIndex setter and SetPanelIndex both go through
 * LoadTargetPanel, which raises OnActiveWindowChangedPrevAndCurrent before swapping the instance,
 * and then through Save. Back passes the request on to the shown tab when that tab handles back
 * itself.
 */
using System;
using PeldaTia;
using UiManager;
using UnityEngine;

/// <summary>
/// In this file: ProfileWindow.cs
/// </summary>

namespace GladiatorMainMenu
{
    public class ProfileWindow : UiManageablePanel, IBackHandler
    {
        /// <summary>
        /// Starts at -1 once per process. OnDestroy later resets it to the saved tab, so only the
        /// first window takes the branch in Awake that reads PlayerPrefs.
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

        [SerializeField] RectTransform windowContainer;
        private RectTransform _currentWindowInst;

        public static Action<int, int> OnActiveWindowChangedPrevAndCurrent;

        private void Awake()
        {
            if (CurrentWindowIndex < 0)
            {
                CurrentWindowIndex = PlayerPrefs.GetInt("LastProfileWindowTab", 0);
            }
            else
            {
                // The setter would return early here because the index is unchanged, so the tab is
                // loaded directly.
                LoadTargetPanel(_currentWindowIndex);
            }
        }

        void LoadTargetPanel(int targetPanel)
        {
            if (OnActiveWindowChangedPrevAndCurrent != null)
            {
                // Listeners get the old index first, e.g. (2, 4) when moving from tab 2 to tab 4.
                OnActiveWindowChangedPrevAndCurrent(_currentWindowIndex, targetPanel);
            }

            _currentWindowIndex = targetPanel;

            if (_currentWindowInst != null)
            {
                Destroy(_currentWindowInst.gameObject);
            }

            // An index outside the prefab array still destroys the old tab and is stored, but it
            // leaves the container empty.
            if (_currentWindowIndex >= 0 && _currentWindowIndex < _windowsPrefubs.Length)
            {
                _currentWindowInst = Instantiate(_windowsPrefubs[_currentWindowIndex], windowContainer);
            }
        }

        void OnDestroy()
        {
            _currentWindowIndex = PlayerPrefs.GetInt("LastProfileWindowTab", 0);
        }

        public static void SetPanelIndex(int index)
        {
            var span = FindObjectOfType<ProfileWindow>();
            if (span != null)
            {
                span.CurrentWindowIndex = index;
            }
            else
            {
                _currentWindowIndex = index;
                Save(index);
            }
        }

        static void Save(int index)
        {
            // Index 5 is never persisted; it is saved as 0.
            if (index == 5)
            {
                PlayerPrefs.SetInt("LastProfileWindowTab", 0);
            }
            else
            {
                PlayerPrefs.SetInt("LastProfileWindowTab", index);
            }
        }

        public bool Back()
        {
            if (windowContainer.childCount > 0)
            {
                // Only the container's first child is asked. With no child, or no IBackHandler on
                // it, the method returns true.
                var ibh = windowContainer.GetChild(0).GetComponent<IBackHandler>();
                if (ibh != null)
                {
                    return ibh.Back();
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
