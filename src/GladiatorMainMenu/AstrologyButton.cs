/*
 * On click, opens the serialized astrology panel through the main menu manager, or shows the
 * internet error dialog while player data is not loaded. The listener is added in Start from the
 * Button on this object.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {

    public class AstrologyButton : MonoBehaviour {

        [SerializeField]
        private RectTransform astrologyPanel;

        private Button button;

        void Start() {
            this.button = this.GetComponent<Button>();
            this.button.onClick.AddListener(CheckDataLoaded);
        }

        void CheckDataLoaded() {
            if (!PlayerDataManager.IsDataLoaded) {
                MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"), XLocalization.Get("in-apps-internet-description-v2"));
            }
            else {
                MainMenuManager.Inst.ShowWindow(this.astrologyPanel);
            }
        }
    }
}
