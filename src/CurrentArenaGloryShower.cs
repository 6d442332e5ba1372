/*
 * Writes the player's current arena point count into the assigned text once, in Start, so later
 * changes do not show here.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

public class CurrentArenaGloryShower : MonoBehaviour {
    [SerializeField]
    private Text _currentArenaGloryCountText;

    // Use this for initialization
    private void Start () {
        _currentArenaGloryCountText.text = PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint.ToString();
    }
}
