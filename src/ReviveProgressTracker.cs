/*
 * Adds one progress point for each revive reported by ReviveCharacterDialog.OnRevivedStatic while
 * subscribed, and logs each call.
 */
using BattleGenerator;
using QuestSystem;
using UnityEngine;

public class ReviveProgressTracker : ProgressTracker
{
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        ReviveCharacterDialog.OnRevivedStatic += OnRevived;
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        ReviveCharacterDialog.OnRevivedStatic -= OnRevived;
    }

    private void OnRevived()
    {
        IncreaseProgress(1);
        Debug.Log("revived invoked");
    }
}
