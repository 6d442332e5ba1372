/*
 * Awards one progress point when the player survives a battle with health at or below HpTreshold
 * of max health. Health is read from the player's HumanAdapter when the battle finishes.
 */
using AdapterRPGtoTPC;
using BattleGenerator;
using QuestSystem;
using TPC_Controller;
using UnityEngine;

public class WinAlmostDeadProgressTracker : ProgressTracker
{
    [Range(0,1)]
    public float HpTreshold = 0.1f;

    protected override void SubscribeToProgressIncrease()
    {   
        base.SubscribeToProgressIncrease();
        StaticBattleGenerator.OnFinish += OnFinish;
    }

    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        StaticBattleGenerator.OnFinish -= OnFinish;
    }

    private void OnFinish(BattleResult battleResult)
    {
        var main = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<HumanAdapter>().HumanRPGObject;
        // This ratio is compared with HpTreshold, which the Range attribute keeps between 0 and 1
        // in the inspector.
        var t = main.CurrentHealth / main.MaxHealth;
        if (battleResult.IsPlayerAlive && t <= HpTreshold)
        {
            IncreaseProgress(1);
        }
    }
}
