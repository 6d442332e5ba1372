/*
 * Adds every damage value dealt by the player character to quest progress. It subscribes to
 * TPCHuman's interaction event on the first frame that character exists and counts each damage
 * interaction whose source is that character.
 */
using QuestSystem;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

public class DoDamageProgressTracker : ProgressTracker
{
    private bool _initialized;
    
    /// <summary>
    /// Keeps polling until the subscription succeeds; _initialized prevents a second handler.
    /// </summary>
    private void Update()
    {
        if (!_initialized)
        {
            if (TPCStaticActionListner.TPCHuman != null)
            {
                TPCStaticActionListner.TPCHuman.OnAddActiveInteraction += OnAddActiveInteraction;
                _initialized = true;
            }
        }
    }

    private void OnDestroy()
    {
        if (TPCStaticActionListner.TPCHuman != null)
        {
            TPCStaticActionListner.TPCHuman.OnAddActiveInteraction -= OnAddActiveInteraction;   
        }
    }

    private void OnAddActiveInteraction(Interaction interaction)
    {
        if (interaction is DamageInteraction dmg)
        {
            if (dmg.Damag.Source == TPCStaticActionListner.TPCHuman)
            {
                IncreaseProgress(dmg.Damag.ValueDamag);
            }
        }
    }
}
