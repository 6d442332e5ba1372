/*
 * Counts damage the player character absorbs by blocking. On the first frame
 * TPCStaticActionListner.TPCHuman exists, it subscribes to that character's new interactions. For
 * each damage interaction aimed at the character, it adds damage before the block minus the damage
 * actually dealt.
 */
using QuestSystem;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

public class BlockDamageProgressTracker : ProgressTracker
{
    private bool _initialized;
    
    /// <summary>
    /// Update polls each frame until TPCHuman exists, then subscribes once; the flag stops a second
    /// handler being added.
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
            if (dmg.SubmessiveObject == TPCStaticActionListner.TPCHuman)
            {
                // Example: 30 damage before the block and 12 dealt gives 18; a zero or negative
                // result adds nothing.
                var blockDmg = dmg.DamageBeforeBlock - dmg.Damag.ValueDamag;
                if (blockDmg > 0)
                {
                    IncreaseProgress(blockDmg);
                }
            }
        }
    }
}
