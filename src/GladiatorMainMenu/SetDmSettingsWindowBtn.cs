/*
 * Sets the static DMSettings.FirstLaunch flag to true whenever the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {
    public class SetDmSettingsWindowBtn : MonoBehaviour {

        void Start() {
            GetComponent<Button>().onClick.AddListener(Show);
        }

        private void Show() {
            DMSettings.FirstLaunch = true;
        }
    }

}
