/*
 * Awards one progress point when the player revives exactly TimesReviveRequired times within a
 * single battle; the count resets when each battle finishes.
 */
using BattleGenerator;
using QuestSystem;
using UnityEngine;

public class RevivePerGameProgressTracker : ProgressTracker
{
    private int _timesRevived;
    
    public int TimesReviveRequired = 7;
    
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        StaticBattleGenerator.OnFinish += OnFinish;
        ReviveCharacterDialog.OnRevivedStatic += OnRevived;
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        StaticBattleGenerator.OnFinish -= OnFinish;
        ReviveCharacterDialog.OnRevivedStatic -= OnRevived;
    }

    private void OnFinish(BattleResult obj)
    {
        _timesRevived = 0;
    }

    private void OnRevived()
    {
        _timesRevived++;
        
        // Equality fires once per battle, so with the default of 7 an eighth revive adds nothing
        // more.
        if (_timesRevived == TimesReviveRequired)
        {
            IncreaseProgress(1);
        }
    }
}
