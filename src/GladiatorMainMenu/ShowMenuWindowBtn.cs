/*
 * Opens the serialized window prefab through MainMenuManager on click; the listener is added in
 * Awake, and Inst must be set by the time of the click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    public class ShowMenuWindowBtn : MonoBehaviour {

        [SerializeField]
        private RectTransform _windowPrefub;

        void Awake() {
            this.GetComponent<Button>().onClick.AddListener(Show);
        }

        private void Show() {
            MainMenuManager.Inst.ShowWindow(this._windowPrefub);
        }
    }
}
