/*
 * Drives the main menu as a stack of window prefabs, with one live window instance at a time.
 * Showing a window destroys the current instance, instantiates the prefab, pushes it and sets the
 * back, menu and settings buttons by stack depth. Going back asks the live window's back handler,
 * pops the stack and instantiates the new top. The stack is static, so another scene can fill it
 * and Start opens its top. Each switch updates the header from the prefab and raises the change
 * notifications, except the reset by a null prefab.
 */
using Game.Framework.Systems;
using PeldaTia;
using System;
using System.Collections.Generic;
using UiManager;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu {

    public class MainMenuManager : MonoBehaviour {

        /// <summary>
        /// Returns whichever of the menu or settings button is active in the hierarchy, checked in
        /// that order, and otherwise the back button even if it is hidden.
        /// </summary>
        public GameObject BackButton
        {
            get {
                if (_menuButton.activeInHierarchy)
                    return _menuButton;

                if (_settingButton.activeInHierarchy)
                    return _settingButton;

                return _backButton;
            }
        }

        [SerializeField]
        private RectTransform _defaultWindow;
        [SerializeField]
        private RectTransform _containerForWindow;
        [SerializeField]
        private GameObject _backButton;
        [SerializeField]
        private GameObject _menuButton;
        [SerializeField]
        private GameObject _settingButton;
        private RectTransform _activeWindow;
        public RectTransform ActiveWindow
        {
            get {
                return _activeWindow;
            }
        }

        /// <summary>
        /// A serialized list pairing panel types with prefabs, so windows can be opened by type.
        /// </summary>
        [Serializable]
        private class UiManageablePanelStorage {
            [Serializable]
            public class Pair {
                [SerializeField]
                public UiManageablePanelType first;
                [SerializeField]
                public GameObject second;

                public Pair(UiManageablePanelType first, GameObject second) {
                    this.first = first;
                    this.second = second;
                }
            }

            [SerializeField]
            public List<Pair> data = new List<Pair>();

            /// <summary>
            /// Linear search: the first pair with the type wins, and an unknown type returns null.
            /// </summary>
            public GameObject GetPanel(UiManageablePanelType type) {
                Pair pair = data.Find((x) => x.first == type);
                if (pair == null)
                    return null;

                return pair.second;
            }
        }

        [SerializeField]
        private UiManageablePanelStorage storage;

        /// <summary>
        /// Raised with the panel types of the previous and new windows; a window without a
        /// UiManageablePanel reports NONE.
        /// </summary>
        public static event Action<UiManageablePanelType, UiManageablePanelType> ChangedWindow;
        /// <summary>
        /// Invoked after each switch made by ForcePrevWindow or by a non-null ShowWindow; as a
        /// plain field, any code can also assign or invoke it.
        /// </summary>
        public static Action OnSwitchActiveWindow;

        public event Action<HeaderElementType> OnClickHeaderElement;

        [SerializeField]
        private RectTransform header;
        [SerializeField]
        private Text headerTitleText;
        [SerializeField]
        private Image headerBackButtonImage;

        private HeaderElement[] headerElements;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Inst is null while no manager exists.
        /// </summary>
        private static MainMenuManager _inst;

        public static MainMenuManager Inst
        {
            get {
                return _inst;
            }
        }

        /// <summary>
        /// When true, Escape is ignored here and by KeyboardBackButton.
        /// </summary>
        public bool DisableBack {
            get; set;
        }

        public static Stack<RectTransform> WindowPrefubsStack
        {
            get
            {
                return _windowPrefubsStack;
            }
        }

        /// <summary>
        /// Holds prefabs, not instances, and its top is the prefab of the live window. Being
        /// static, a stack filled before a scene switch is still there when Start runs.
        /// </summary>
        private static Stack<RectTransform> _windowPrefubsStack = new Stack<RectTransform>();

        private void Awake()
        {
            _inst = this;
            // Both the back button and the menu button go back; the settings button gets no
            // listener here.
            _backButton.GetComponent<Button>().onClick.AddListener(ShowPrevWindow);
            _menuButton.GetComponent<Button>().onClick.AddListener(ShowPrevWindow);

            Init();
        }

        private void Init() {
            // Passing true includes inactive header elements, so elements that are hidden now are
            // still subscribed when shown later.
            headerElements = header.GetComponentsInChildren<HeaderElement>(true);
            foreach (HeaderElement element in headerElements) {
                element.PushedOnHeaderElement += OnHeaderElementClick;
            }
        }

        private void OnHeaderElementClick(HeaderElement element) {
            if (OnClickHeaderElement != null)
                OnClickHeaderElement(element.Type);
        }

        private void OnDestroy()
        {
            _inst = null;
        }

        void Start() {
            // ShowWindow pushes the prefab again, so popping it first keeps it from appearing
            // twice on the stack.
            if (_windowPrefubsStack.Count > 0)
                ShowWindow(_windowPrefubsStack.Pop());
            else
                ShowWindow(null);
        }

        private void Update()
        {
            if (DisableBack)
                return;

            // Exit is offered only on the default screen, when the back and menu buttons are hidden,
            // and when no in-app shop or keyboard back button is active. On a single root window,
            // where the menu button shows, Escape goes back as that button does.
            if (Input.GetKeyDown(KeyCode.Escape) && !_backButton.activeSelf && InAppsManager.Instance == null && KeyboardBackButton.CurrentActiveBack == null) {
                // An open tournament reward window handles Escape before anything else.
                if(TournamentRewardWindow.instance != null) {
                    TournamentRewardWindow.instance.Back();
                    return;
                }

                if (_menuButton.activeSelf) {
                    ShowPrevWindow();
                    return;
                }

                // The callback quits only when the player confirms; cancel does nothing.
                MessagesManager.ShowDialog(XLocalization.Get("confirmExitTitle"), XLocalization.Get("confirmExitText"), XLocalization.Get("confirm"), XLocalization.Get("cancel"), (agreed) => {
                    if (agreed) {
                        Application.Quit();
                    }
                });
            }
        }

        /// <summary>
        /// Lets the live window veto leaving: if Back returns false the window stays open, and if
        /// it returns true or there is no handler, the menu goes back. An exception from the
        /// handler is swallowed and the window is left anyway.
        /// </summary>
        public void ShowPrevWindow()
        {
            if (ActiveWindow == null) {
                ForcePrevWindow();
                return;
            }

            if (ActiveWindow.GetComponent<IBackHandler>() != null) {
                try {
                    IBackHandler backHandler = ActiveWindow.GetComponent<IBackHandler>();
                    if(backHandler != null) {
                        bool result = backHandler.Back();
                        if (result) {
                            ForcePrevWindow();
                        }
                        return;
                    }
                }
                catch {
                }
            }

            ForcePrevWindow();
        }

        /// <summary>
        /// Goes back without asking any handler. With fewer than two entries it resets to the
        /// default window. Otherwise it drops the top and shows the new one: [A, B, C] shows B with
        /// the back button still on, and [A, B] shows A with the menu button.
        /// </summary>
        public void ForcePrevWindow() {
            var previousType = GetWindowType(_activeWindow);

            if (_windowPrefubsStack.Count < 2)
            {
                ChangeActiveWindow(_defaultWindow);
                _windowPrefubsStack.Clear();
                _backButton.SetActive(false);
                _settingButton.SetActive(true);
                _menuButton.SetActive(false);

                if (OnSwitchActiveWindow != null)
                    OnSwitchActiveWindow.Invoke();

                if (ChangedWindow != null) {
                    var currentType = GetWindowType(_activeWindow);
                    ChangedWindow(previousType, currentType);
                }

                return;
            }
            _windowPrefubsStack.Pop();
            // ChangeActiveWindow is called directly, so the revealed prefab is not pushed again
            // and no UiManageablePanel.Init runs on it.
            ChangeActiveWindow(_windowPrefubsStack.Peek());

            if (_windowPrefubsStack.Count < 2) {
                _backButton.SetActive(false);
                _settingButton.SetActive(false);
                _menuButton.SetActive(true);
            }

            if (OnSwitchActiveWindow != null)
                OnSwitchActiveWindow.Invoke();

            if (ChangedWindow != null) {
                var currentType = GetWindowType(_activeWindow);
                ChangedWindow(previousType, currentType);
            }
        }

        /// <summary>
        /// Does nothing when no prefab is registered for the type.
        /// </summary>
        public void ShowWindow(UiManageablePanelType type, UiPanelArgs argument = null) {
            GameObject prefub = storage.GetPanel(type);

            if (prefub == null)
                return;

            var window = prefub.GetComponent<RectTransform>();
            ShowWindow(window, argument);
        }

        public void ShowWindow(RectTransform prefub, UiPanelArgs argument = null)
        {
            var prevType = GetWindowType(_activeWindow);

            // A null prefab resets to the default window and clears the stack without raising
            // either change notification.
            if (prefub == null)
            {
                ChangeActiveWindow(_defaultWindow);
                _windowPrefubsStack.Clear();
                _backButton.SetActive(false);
                _settingButton.SetActive(true);
                _menuButton.SetActive(false);
                return;
            }

            // A prefab already on top is ignored, so repeated clicks neither rebuild the window
            // nor stack duplicates.
            if (_windowPrefubsStack.Count > 0 && _windowPrefubsStack.Peek() == prefub)
            {
                return;
            }
            var newWindow = ChangeActiveWindow(prefub);
            _windowPrefubsStack.Push(prefub);


            // Depth decides the left button: a root window gets the menu button and deeper windows
            // get the back button; settings shows only on the default screen.
            if (_windowPrefubsStack.Count > 1) {
                _backButton.SetActive(true);
                _menuButton.SetActive(false);
            }
            else if (_windowPrefubsStack.Count == 1) {
                _backButton.SetActive(false);
                _menuButton.SetActive(true);
            }

            _settingButton.SetActive(false);

            // The argument reaches the new instance after instantiation, and only if it has a
            // UiManageablePanel.
            if (argument != null) {
                UiManageablePanel newWindowBase = newWindow.GetComponent<UiManageablePanel>();
                if (newWindowBase != null) {
                    newWindowBase.Init(argument);
                }
            }

            if (OnSwitchActiveWindow != null)
                OnSwitchActiveWindow.Invoke();

            if (ChangedWindow != null) {
                var currentType = GetWindowType(_activeWindow);
                ChangedWindow(prevType, currentType);
            }
        }

        private RectTransform ChangeActiveWindow(RectTransform changeWith)
        {
            if (_activeWindow != null)
            {
                // Destroy takes effect at the end of the frame, so deactivating first hides the
                // old window at once.
                _activeWindow.gameObject.SetActive(false);
                Destroy(_activeWindow.gameObject);
            }

            // A prefab with its own Canvas goes to the scene root and hides the shared header. Any
            // other prefab goes under the container, keeping its local layout, and the header is
            // shown.
            if (changeWith != null && changeWith.GetComponent<Canvas>() != null) {
                _activeWindow = (RectTransform)Instantiate(changeWith);
                header.gameObject.SetActive(false);
            }
            else {
                _activeWindow = (RectTransform)Instantiate(changeWith, _containerForWindow, false);
                header.gameObject.SetActive(true);
            }

            if(headerTitleText != null) {
                // The title key is the prefab's name, not the instance's, which Unity suffixes
                // with (Clone).
                headerTitleText.text = XLocalization.Get(changeWith.name);
            }

            // Read from the prefab; a custom title there overrides the name-based title set above.
            HeaderElementsControl control = changeWith.GetComponent<HeaderElementsControl>();
            SetHeaderElements(control);

            return _activeWindow;
        }

        public void SetHeaderElements(HeaderElementsControl control) {
            // Without a control, every header element is hidden.
            if(control == null) {
                foreach (HeaderElement element in headerElements) {
                    element.gameObject.SetActive(false);
                }

                return;
            }

            foreach (HeaderElement element in headerElements) {
                element.gameObject.SetActive(control.ElementsToShow.Contains(element.Type));
            }

            if (!string.IsNullOrEmpty(control.CustomHeaderTitle)) {
                SetHeaderTitle(control.CustomHeaderTitle);
            }

            if(control.CustomBackButtonSprite != null) {
                // A null sprite leaves the current image as it is, including one set by an earlier
                // window.
                headerBackButtonImage.sprite = control.CustomBackButtonSprite;
            }
        }

        public void SetHeaderTitle(string title) {
            headerTitleText.text = XLocalization.Get(title);
        }

        private UiManageablePanelType GetWindowType(RectTransform window) {
            if (window == null)
                return UiManageablePanelType.NONE;

            UiManageablePanel panel = window.GetComponent<UiManageablePanel>();
            if(panel != null) {
                return panel.PanelType;
            }

            return UiManageablePanelType.NONE;
        }
    }
}
