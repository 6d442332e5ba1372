/*
 * Adds the gold count reported by each finished in-app purchase to quest progress, listening to
 * InAppsManager.OnEndPurchase only between subscribe and unsubscribe.
 */
using QuestSystem;
using UnityEngine;

public class BuyInappProgressTracker : ProgressTracker
{
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        InAppsManager.OnEndPurchase += OnEndPurchase;
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        InAppsManager.OnEndPurchase -= OnEndPurchase;
    }
    
    private void OnEndPurchase(int goldCount)
    {
        IncreaseProgress(goldCount);
    }
    
}
