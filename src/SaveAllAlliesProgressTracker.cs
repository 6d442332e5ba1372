/*
 * Awards one progress point for a team battle finished without losing any ally. Deaths of
 * non-player characters in the player's faction are counted during the battle, and any such death
 * voids that battle's award.
 */
using AdapterRPGtoTPC;
using BattleGenerator;
using DZ_RPG_Engine;
using QuestSystem;
using TPC_Controller;

public class SaveAllAlliesProgressTracker : ProgressTracker
{
    private int _alliesKilled;
    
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
        if (character.ControlledByPlayer)
        {
            return;
        }

        var main = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<HumanAdapter>().HumanRPGObject.FractionMask;
        var mask = character.FractionMask == main;

        if (mask)
        {
            _alliesKilled++;
        }
    }

    private void OnFinish(BattleResult battleResult)
    {
        // The counter is reset only on this path; when no ally died it is already zero.
        if (_alliesKilled > 0)
        {
            _alliesKilled = 0;
            return;
        }

        var startParams = battleResult.StartParams as BattleSPCommandMatchParams;
        if (startParams == null)
        {
            return;
        }

        // Battles whose first warrior group has one member or none are skipped.
        if (startParams.Wariors[0].Length <= 1)
        {
            return;
        }
        
        IncreaseProgress(1);
    }
}
