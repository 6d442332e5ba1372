/*
 * Opens the skin colour change window through the main menu manager when its button is clicked,
 * passing the main character as the selected item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class ToSkinColorChangeButton : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private Button toSkinChangeButton;
        [SerializeField]
        private RectTransform skinChangeWindow;

        private void Awake()
        {
            toSkinChangeButton.onClick.AddListener(ShowSkinChangeWindow);
        }

        private void ShowSkinChangeWindow()
        {
            MainMenuManager.Inst.ShowWindow(skinChangeWindow, 
                new UiManager.UiPanelArgs { selectedItem = GameData.GetGameData().MainCharacter });
        }
    }
}
