/*
 * Marks one tab button of the enclosing ProfileWindow as active or passive, and selects its tab
 * when clicked. Each button subscribes to the window's static change event, so every button
 * re-evaluates on each switch by comparing the new index with its own Index.
 */
using System;
using PeldaTia;
using UiManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In this file: ProfileWindowTabButton.cs
/// </summary>

namespace GladiatorMainMenu
{
    public class ProfileWindowTabButton : MonoBehaviour {
        public int Index;
        Button button;

        [SerializeField]
        private Sprite _activeSprite, _passiveSprite;

        Image _img;

        ProfileWindow parentProfileWindow;

        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(ChangeActivePanel);

            ProfileWindow.OnActiveWindowChangedPrevAndCurrent += OnWindowChanged;
            parentProfileWindow = GetComponentInParent<ProfileWindow>();
            _img = GetComponent<Image>();

            // Sets the first sprite without waiting for a change; the previous index is ignored.
            OnWindowChanged(-1, parentProfileWindow.CurrentWindowIndex);
        }

        void OnDestroy()
        {
            // The event is static, so a handler left attached would keep calling into a destroyed
            // button.
            ProfileWindow.OnActiveWindowChangedPrevAndCurrent -= OnWindowChanged;
        }

        public void ChangeActivePanel()
        {
            parentProfileWindow.CurrentWindowIndex = Index;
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
}
