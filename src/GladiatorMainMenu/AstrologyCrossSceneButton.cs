/*
 * On click, when player data is loaded, replaces the shared window stack with the preloaded panels
 * and loads the main menu scene; otherwise it shows the internet error dialog.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    public class AstrologyCrossSceneButton : MonoBehaviour {

        private Button button;

        void Start() {
            this.button = GetComponent<Button>();
            this.button.onClick.AddListener(CheckDataLoaded);
        }

        void CheckDataLoaded() {
            if (!PlayerDataManager.IsDataLoaded) {
                MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"), XLocalization.Get("in-apps-internet-description-v2"));
            }
            else {
                MainMenuManager.WindowPrefubsStack.Clear();
                // Panels are pushed in array order, so the last one ends on top and opens first;
                // with [A, B], B opens and going back leads to A.
                foreach (var panel in preloadedPanels) {
                    MainMenuManager.WindowPrefubsStack.Push(panel);
                }
                SceneSwitcher.SwitchScene(Scene.MainMenu);
            }
        }

        [SerializeField]
        private RectTransform[] preloadedPanels = new RectTransform[0];

    }
}
