/*
 * Flashes the quest menu button while any regular quest has a reward to claim, checking at start
 * and whenever InAppsManager raises OnEndManager; the static subscription is removed on destroy.
 */
using System.Linq;
using PeldaTia;
using QuestSystem;
using UnityEngine;
using UnityEngine.UI;

public class QuestMenuButtonFlasher : MonoBehaviour
{
    private ButtonFlasher _buttonFlasher;

    void Start()
    {
        _buttonFlasher = GetComponent<ButtonFlasher>();
        Check();
        
        InAppsManager.OnEndManager += OnStoreClosed;
    }

    private void OnDestroy()
    {
        InAppsManager.OnEndManager -= OnStoreClosed;
    }

    private void OnStoreClosed()
    {
        Check();
    }
    
    /// <summary>
    /// Stops at the first claimable step; flashing is turned off only when none exists.
    /// </summary>
    private void Check()
    {
        if (_buttonFlasher != null)
        {
            foreach (var quest in QuestSystem.QuestSystem.Instance.GetAllRegularQuests())
            {
                if (quest.Data
                    .Any(d => d.Completed))
                {
                    _buttonFlasher.FlashEnable();
                    return;
                }
            }
            
            _buttonFlasher.FlashDisable();
        }
        else
        {
            Debug.Log("Button Flasher component not found!");
        }
    }

    private void Set(bool vol)
    {
    }
}
