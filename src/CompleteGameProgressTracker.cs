/*
 * On each battle finish, adds one progress point if current story progress has reached or passed
 * the number of fights in the main story. Once that point is reached, every later finished battle
 * keeps adding progress.
 */
using BattleGenerator;
using Game.Framework.Systems;
using QuestSystem;
using UnityEngine;

public class CompleteGameProgressTracker : ProgressTracker
{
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

    void OnFinish(BattleResult battleResult)
    {
        if (PlayerDataManager.GetCurrentProgressStory() >= PlayerDataManager.GetMainStory().StoryModel.GetAllStoryFight().Count)
        {
           IncreaseProgress(1);
        }
    }
}
