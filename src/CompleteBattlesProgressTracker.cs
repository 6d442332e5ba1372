/*
 * Counts finished battles, adding one for each StaticBattleGenerator.OnFinish that passes the
 * filters in OnFinish: battle kind by Type, a surviving player when CountOnlyVictories is set, and
 * a battle that was not restarted.
 */
using BattleGenerator;
using QuestSystem;
using UnityEngine;

public class CompleteBattlesProgressTracker : ProgressTracker
{
    public CountType Type = CountType.All;

    public bool CountOnlyVictories;

    public enum CountType{All, OnlyStory, OnlyArena}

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
        // OnlyArena skips battles whose GameProgress is above zero, and OnlyStory skips battles
        // where it is exactly zero.
        if (Type == CountType.OnlyArena && battleResult.StartParams.ResultHandler.GameProgress > 0)
        {
           return; 
        }
        
        if (Type == CountType.OnlyStory && battleResult.StartParams.ResultHandler.GameProgress == 0)
        {
            return; 
        }
        
        if (CountOnlyVictories && !battleResult.IsPlayerAlive)
        {
            return; 
        }
        
        // Restarted battles are never counted, whatever Type and CountOnlyVictories say.
        if (battleResult.StartParams.ResultHandler.BattleRestarted)
        {
            return; 
        }
        
        IncreaseProgress(1); 
    }
}
