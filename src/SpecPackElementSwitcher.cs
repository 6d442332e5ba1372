/*
 * Shows either the special pack object or the game progress object, never both. The choice is
 * recomputed on enable, on every menu window switch, when the in-app manager ends and when remote
 * settings update.
 */
using GladiatorMainMenu;
using UnityEngine;

public class SpecPackElementSwitcher : MonoBehaviour {
    [SerializeField]
    private GameObject _specPack;
    [SerializeField]
    private GameObject _gameProgress;

    [SerializeField]
    private RectTransform[] _panelsToShowSpecPack = new RectTransform[0];

    private void OnEnable() {
        // Requests fresh remote settings; when they arrive, OnRemoteUpdated recomputes the choice.
        RemoteSettings.ForceUpdate();
        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(this.OnRemoteUpdated);
        this.OnPanelSwitch();
        MainMenuManager.OnSwitchActiveWindow += this.OnPanelSwitch;
        InAppsManager.OnEndManager += this.OnPanelSwitch;
    }

    private void OnDisable() {
        MainMenuManager.OnSwitchActiveWindow -= this.OnPanelSwitch;
        InAppsManager.OnEndManager -= this.OnPanelSwitch;
        // Removing a new delegate works because delegates compare equal by target and method.
        RemoteSettings.Updated -= new RemoteSettings.UpdatedEventHandler(this.OnRemoteUpdated);
    }

    private void OnRemoteUpdated() {
        this.OnPanelSwitch();
    }

    private void OnPanelSwitch() {
        bool value = false;
        // Any completed non-consumable purchase hides the pack. Otherwise it shows while the top
        // window prefab is in the list, or, with an empty stack, when the remote flag is true,
        // which defaults to false.
        if (GameData.GetGameData().ComplitedNonConcumeblePurchases.Count == 0) {
            if (MainMenuManager.WindowPrefubsStack.Count > 0) {
                foreach (var window in _panelsToShowSpecPack) {
                    if (MainMenuManager.WindowPrefubsStack.Peek() == window) {
                        value = true;
                        break;
                    }
                }
            }
            else {
                if (RemoteSettings.GetBool("UseAlterShowModeForSpecPackBtn", false)) {
                    value = true;
                }
                else {
                    value = false;
                }
            }
        }
        _specPack.SetActive(value);
        _gameProgress.SetActive(!value);
    }
}
