/*
 * Opens the special-pack window when the pointer is released. If the in-app manager exists and the
 * menu panel named here is on top of the window stack, that panel is closed first. The pack window
 * is created only after the in-app manager reports its end. The handlers below then wait for the
 * pack window's own start and end before reopening the panel. Each handler unsubscribes itself
 * before the next one subscribes, so the chain runs once per click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BtnShowSpecPackes : MonoBehaviour, IPointerUpHandler
{
    [SerializeField]
    private GameObject _specPackPrefub;

    [SerializeField]
    private RectTransform _menuPanelPrefubToHide;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        // Peek is guarded by the Count check, so an empty window stack falls through to the direct
        // Instantiate.
        if (InAppsManager.Instance != null &&
            GladiatorMainMenu.MainMenuManager.WindowPrefubsStack.Count > 0 &&
            GladiatorMainMenu.MainMenuManager.WindowPrefubsStack.Peek() == _menuPanelPrefubToHide)
        {
            InAppsManager.OnEndManager += OnInAppWindowClosed;
            GladiatorMainMenu.MainMenuManager.Inst.ShowPrevWindow();
        }
        else
        {
            Instantiate(_specPackPrefub);
        }
    }

    private void OnInAppWindowClosed()
    {
        InAppsManager.OnEndManager -= OnInAppWindowClosed;
        // The pack window just created is expected to raise OnStartManager; only after that start
        // is the end of this pack window awaited.
        InAppsManager.OnStartManager += OnInAppWindowOpenedSpecPack;
        Instantiate(_specPackPrefub);
    }

    private void OnInAppWindowOpenedSpecPack()
    {
        InAppsManager.OnStartManager -= OnInAppWindowOpenedSpecPack;
        InAppsManager.OnEndManager += OnInAppWindowClosedSpecPack;
    }

    private void OnInAppWindowClosedSpecPack()
    {
        InAppsManager.OnEndManager -= OnInAppWindowClosedSpecPack;
        // Restores the menu panel that was hidden for the pack window, passing no panel arguments.
        GladiatorMainMenu.MainMenuManager.Inst.ShowWindow(_menuPanelPrefubToHide, null);
    }

    #endregion
}
