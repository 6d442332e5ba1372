/*
 * Lets the player change their display name. Either request button opens the rename panel, confirm
 * checks the typed name and sends it through CloudSaver, and cancel closes the panel and clears
 * the input. Renaming is true while that panel is active in the hierarchy, which the window's back
 * handling reads. The shown name is filled from CloudSaver.DisplayName at start and again after a
 * successful rename.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class RenamePanel : UnityEngine.MonoBehaviour
    {
        public bool Renaming
            => renameRequestPanel.gameObject.activeInHierarchy;

        [SerializeField]
        private RectTransform renameRequestPanel;
        [SerializeField]
        private InputField renameInputField;
        [SerializeField]
        private Text renameRequestErrorText;
        [SerializeField]
        private Color errorMessageColor = Color.red;
        [SerializeField]
        private Text displayNameText;
        [SerializeField]
        private Button renameRequestButton1;
        [SerializeField]
        private Button renameRequestButton2;
        [SerializeField]
        private Button renameConfirmButton;
        [SerializeField]
        private Button renameCancelButton;

        void Start()
        {
            Init();
        }


        private void Init()
        {
            InitCommandButtons();
            UpdateDisplayName();
        }

        private void InitCommandButtons()
        {
            renameRequestButton1.onClick.AddListener(RenameRequest);
            renameRequestButton2.onClick.AddListener(RenameRequest);
            renameConfirmButton.onClick.AddListener(RenameConfirm);
            renameCancelButton.onClick.AddListener(RenameCancel);
        }

        private void RenameRequest()
        {
            renameRequestPanel.gameObject.SetActive(true);
        }

        private void RenameConfirm()
        {
            // Names of 3 to 25 characters inclusive pass. Anything else only recolours the error
            // text, and the panel stays open.
            if (renameInputField.text.Length < 3 || renameInputField.text.Length > 25)
            {
                renameRequestErrorText.color = errorMessageColor;
                return;
            }

            // The panel closes before the request completes. A failure shows a connection dialog
            // and does not reopen the panel.
            renameRequestPanel.gameObject.SetActive(false);
            CloudSaver.SetDisplayName(renameInputField.text,
                (UpdateUserTitleDisplayNameResult OnSuccess) =>
                {
                    UpdateDisplayName();
                },
                (PlayFabError OnFail) =>
                {
                    MessagesManager.ShowDialog(XLocalization.Get("internetErrorTitle"), XLocalization.Get("in-apps-internet-description-v2"));
                });
        }

        private void UpdateDisplayName()
        {
            // The name label is optional; without it, only the request is made.
            if (displayNameText == null)
                return;

            displayNameText.text = CloudSaver.DisplayName;
        }

        public void RenameCancel()
        {
            renameRequestPanel.gameObject.SetActive(false);
            renameInputField.text = string.Empty;
        }

    }
}
