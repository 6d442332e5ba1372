/*
 * Flashes the store button when the current league number exceeds the one saved in PlayerPrefs,
 * then saves the current number so the flash shows once per rise. Example: saved 2 and current 3
 * enables flashing and stores 3; the next check compares 3 with 3 and disables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreFlashActivator : MonoBehaviour
{
    private int _currentSavedLiga, _checkLiga;
    private ButtonFlasher _buttonFlasher;
    
    void Start()
    {
        Check();
    }

    public void Check()
    {
        _buttonFlasher = GetComponent<ButtonFlasher>();

        if (_buttonFlasher != null)
        {
            _currentSavedLiga = PlayerPrefs.GetInt("CurrentSavedLiga");
            
            if (_currentSavedLiga - 1 < 0)
                PlayerPrefs.SetInt("CurrentSavedLiga", 0);

            _checkLiga = BattleGenerator.TournamentAdapterStatic.GetCurrentLigaNum();
            if (_currentSavedLiga < _checkLiga)
            {
                _buttonFlasher.FlashEnable();
            }
            else
            {
                _buttonFlasher.FlashDisable();
            }
            
            PlayerPrefs.SetInt("CurrentSavedLiga", _checkLiga);
        }
    }
}
