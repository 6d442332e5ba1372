/*
 * Lets Escape press the most recently enabled back button, unless DisableBack is set or the button
 * is not interactable. Enabling an instance makes it current and remembers the previous one, and
 * disabling it restores that one.
 */
using GladiatorMainMenu;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardBackButton : MonoBehaviour {

    public static KeyboardBackButton CurrentActiveBack {
        get {
            return _currentActiveButton;
        }
    }

    private void Start() {
        _button = GetComponent<Button>();
    }

    private void Update() {
        if (MainMenuManager.Inst != null && MainMenuManager.Inst.DisableBack)
            return;

        if (_currentActiveButton == this && Input.GetKeyDown(KeyCode.Escape) && _button.interactable) {
            _button.onClick.Invoke();
        }
    }
	
	/// <summary>
	/// Each instance remembers one step: enable A, B and C, then disable C and B, and A is current
	/// again.
	/// </summary>
	private void OnEnable() {
        if(_currentActiveButton != this) {
            _previousActiveButton = _currentActiveButton;
            _currentActiveButton = this;
        }
    }

    private void OnDisable() {
        if (_currentActiveButton == this) {
            _currentActiveButton = _previousActiveButton;
        }
    }

    private Button _button;
    private static KeyboardBackButton _currentActiveButton;
    private KeyboardBackButton _previousActiveButton;
}
