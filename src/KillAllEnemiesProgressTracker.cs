/*
 * Awards one progress point for a team battle in which every enemy was killed. Kills of the
 * player's own faction are counted during the battle and subtracted from the battle's kill total
 * before it is compared with the enemy count.
 */
using AdapterRPGtoTPC;
using BattleGenerator;
using DZ_RPG_Engine;
using QuestSystem;
using TPC_Controller;
using UnityEngine;

public class KillAllEnemiesProgressTracker : ProgressTracker
{
    private int _allyKilledThisBattle;
    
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

    /// <summary>
    /// Counts deaths of characters not controlled by the player whose FractionMask equals the
    /// player's own.
    /// </summary>
    private void OnKillingHum(HumanCharacter source, HumanCharacter character)
    {
        if (character.ControlledByPlayer)
        {
            return;
        }

        var main = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<HumanAdapter>().HumanRPGObject.FractionMask;
        var mask = character.FractionMask == main;

        if (mask)
        {
            _allyKilledThisBattle++;
        }
    }

    private void OnFinish(BattleResult battleResult)
    {
        // The counter is read and cleared before the early returns, so it resets after every
        // battle, including skipped ones.
        var killed = _allyKilledThisBattle;

        _allyKilledThisBattle = 0;

        var startParams = battleResult.StartParams as BattleSPCommandMatchParams;
        if (startParams == null)
        {
            return;
        }

        // Only battles whose first warrior group has more than one member qualify.
        if (startParams.Wariors[0].Length <= 1)
        {
            return;
        }
        
        // Example: 6 kills with 1 own-faction death among them against 5 enemies gives 6 - 1 == 5,
        // so progress rises.
        if (battleResult.KillingCount - killed == battleResult.StartParams.EnemiesCount)
        {
            IncreaseProgress(1);
        }
    }
}
