/*
 * Sends clicks on the required Button to MainMenuManager.ShowPrevWindow, so the live window's back
 * handler can still veto leaving.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    [RequireComponent(typeof(Button))]
    public class StandardBackButton : MonoBehaviour {
        Button button;

        void Awake() {
            this.button = GetComponent<Button>();
            this.button.onClick.AddListener(StandardBack);
        }

        void StandardBack() {
            MainMenuManager.Inst.ShowPrevWindow();
        }
    }
}
