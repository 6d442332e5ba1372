/*
 * Turns a click on any child button into one event that carries this element, so the menu manager
 * can react by the element's serialized type. Buttons are wired in Awake by
 * GetComponentsInChildren without inactive objects, so a button that is inactive at that time gets
 * no listener.
 */
using GladiatorMainMenu;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    public class HeaderElement : MonoBehaviour {
        [SerializeField]
        private HeaderElementType type;

        public HeaderElementType Type
        {
            get {
                return type;
            }
        }

        public event Action<HeaderElement> PushedOnHeaderElement;

        private void Awake() {
            Init();
        }

        private void Init() {
            InitListeners();
        }

        private void InitListeners() {
            Button[] buttons = GetComponentsInChildren<Button>();

            foreach (Button button in buttons) {
                button.onClick.AddListener(OnButtonClick);
            }
        }

        private void OnButtonClick() {
            if (PushedOnHeaderElement != null)
                PushedOnHeaderElement(this);
        }
    }
}
