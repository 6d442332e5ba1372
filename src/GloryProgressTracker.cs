/*
 * Passes each new arena glory value to quest.MaxProgress whenever GameData reports a change; the
 * previous value is not used.
 */
using QuestSystem;
using UnityEngine;

public class GloryProgressTracker : ProgressTracker
{
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        GameData.OnArenaGloryChanged += OnArenaGloryChanged;
    }

    void OnArenaGloryChanged(int oldValue, int newValue)
    {
        quest.MaxProgress(newValue);
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        GameData.OnArenaGloryChanged -= OnArenaGloryChanged;
    }
}
