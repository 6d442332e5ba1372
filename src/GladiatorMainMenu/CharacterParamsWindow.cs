/*
 * Handles the back action for the character stats window. With no rename in progress it returns
 * true; otherwise it cancels the rename and returns false.
 */
using UnityEngine;

namespace GladiatorMainMenu
{
    public class CharacterParamsWindow : UnityEngine.MonoBehaviour, IBackHandler
    {
        [SerializeField]
        private RenamePanel renamePanel;

        public bool Back()
        {
            if (renamePanel == null || !renamePanel.Renaming)
                return true;
            renamePanel.RenameCancel();
            return false;
        }
    }
}
