/*
 * Pause-menu back button that finds the scene's GameEndController and toggles its pause.
 */
using UnityEngine;

public class GamePauseBackBtn : MonoBehaviour {
            	
        public void Back()
        {
            GameEndController ge = FindObjectOfType<GameEndController>();
            ge.TogglePause();
        }
}
