/*
 * A Unity component whose panel type is set in the inspector and can only be read from code.
 */
using PeldaTia;
using UnityEngine;

namespace UiManager {
    public class UiManageablePanel : MonoBehaviour {
        [SerializeField]
        private UiManageablePanelType panelType;

        public UiManageablePanelType PanelType{
            get{
                return panelType;
            }
        }

        /// <summary>
        /// Empty here, so subclasses override it to use the arguments.
        /// </summary>
        public virtual void Init(UiPanelArgs arguments)
        {

        }
    }
}
