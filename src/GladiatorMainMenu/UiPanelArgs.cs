/*
 * A plain argument holder for panel Init, with public fields for special reward types and a
 * selected item.
 */
using System.Collections.Generic;
using DZ_RPG_Engine;
using GladiatorMainMenu;
using UnityEngine;

namespace UiManager {
    public class UiPanelArgs {
        /// <summary>
        /// Fields are never initialised here, so either stays null unless the caller sets it.
        /// </summary>
        public List<SpecialRewardType> specialRewardTypes;
        public RPGGameObject selectedItem;
    }
}
