/*
 * Counts enemies the player kills during a battle and adds that count to quest progress when the
 * battle finishes, then resets it.
 */
using AdapterRPGtoTPC;
using BattleGenerator;
using DZ_RPG_Engine;
using QuestSystem;
using TPC_Controller;
using UnityEngine;

public class KillEnemiesProgressTracker : ProgressTracker
{
    private int _enemiesKilled;

    /// <summary>
    /// When true, kills in battles whose GameProgress is zero are ignored.
    /// </summary>
    public bool CountOnlyStory = true;
    
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        StaticBattleGenerator.OnFinish += OnFinish;
        HumanAdapter.OnKillingHum += OnKillingHum;
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        StaticBattleGenerator.OnFinish -= OnFinish;
        HumanAdapter.OnKillingHum -= OnKillingHum;
    }

    private void OnKillingHum(HumanCharacter source, HumanCharacter character)
    {
        if (CountOnlyStory && StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress == 0)
        {
            return;
        }
        
        // Characters with no transform registered in RPGGOTransformsManager are skipped.
        var characterTransform = RPGGOTransformsManager.GetTransform(character);
        if (characterTransform == null)
        {
            return; 
        }

        var main = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<HumanAdapter>().HumanRPGObject.FractionMask;
        var mask = character.FractionMask == main;
        
        // A kill counts only if the victim is not player-controlled, the killer is, and the
        // victim's faction differs from the player's.
        if (!character.ControlledByPlayer && source.ControlledByPlayer && !mask)
        {
            _enemiesKilled++;
        }
    }
    
    private void OnFinish(BattleResult battleResult)
    {
        // Progress is added even when the count is zero, and the counter is cleared after each
        // battle.
        IncreaseProgress(_enemiesKilled);
        _enemiesKilled = 0;
    }
}
