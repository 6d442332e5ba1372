/*
 * Adds gold spent to quest progress by comparing each new gold total with the last one seen; gold
 * gains only update that baseline.
 */
using QuestSystem;
using UnityEngine;

public class SpendMoneyProgressTracker : ProgressTracker
{
    private int lastGold;
    
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        lastGold = GameData.GetGameData().CurrentGold;
        GameData.OnGoldChanged += OnGoldChanged;
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        GameData.OnGoldChanged -= OnGoldChanged;
    }

    private void OnGoldChanged(int newGold)
    {
        if (newGold < lastGold)
        {
            // Example: going from 500 to 320 gold adds 180.
            IncreaseProgress(lastGold - newGold);
        }
        lastGold = newGold;
    }
}
