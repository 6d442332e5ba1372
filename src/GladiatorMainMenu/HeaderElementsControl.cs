/*
 * Holds the header settings that the main menu manager reads from a window prefab: the header
 * element types to show, a title that is passed through localization and a back button sprite. An
 * empty title or a missing sprite leaves the header's current title or image unchanged.
 */
using System.Collections.Generic;
using UiManager;
using UnityEngine;

namespace GladiatorMainMenu {
    public class HeaderElementsControl : MonoBehaviour {
        [SerializeField]
        private Sprite customBackButtonSprite;
        [SerializeField]
        private string customHeaderTitle;

        [SerializeField]
        private List<HeaderElementType> elementsToShow = new List<HeaderElementType>();

        public List<HeaderElementType> ElementsToShow
        {
            get {
                return elementsToShow;
            }
        }

        public Sprite CustomBackButtonSprite
        {
            get {
                return customBackButtonSprite;
            }
        }

        public string CustomHeaderTitle
        {
            get {
                return customHeaderTitle;
            }
        }

    }
}
