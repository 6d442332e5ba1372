/*
 * Awards one progress point when the number of purchased items equals the number of all items. The
 * check runs right after subscribing and again after every GameData save, so IncreaseProgress(1)
 * is called on each save while the counts match.
 */
using QuestSystem;
using UnityEngine;

public class BuyAllItemsProgressTracker : ProgressTracker
{
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        GameData.OnSaved += OnItemBougth;
        OnItemBougth();
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        GameData.OnSaved -= OnItemBougth;
    }

    private void OnItemBougth()
    {
        if (GameData.GetGameData().GetPurchasedItems().Length == ItemManagerAsset.Instance.AllItems.Length)
        {
            IncreaseProgress(1);
        }
    }
}
