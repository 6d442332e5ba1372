/*
 * Makes the attached button go back through MainMenuManager.ShowPrevWindow.
 */
using GladiatorMainMenu;
using UnityEngine;
using UnityEngine.UI;

public class ShowPrevMenuBtn : MonoBehaviour {
    void Start() {
        this.GetComponent<Button>().onClick.AddListener(() => { MainMenuManager.Inst.ShowPrevWindow(); });
    }
}
