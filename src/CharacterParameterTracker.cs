/*
 * Sets quest progress to the lowest of the main character's max health, strength and endurance.
 * The value is recomputed on subscribe, after each parameter upgrade and whenever
 * InAppsManager.OnEndManager fires.
 */
using QuestSystem;
using UnityEngine;

public class CharacterParameterTracker : ProgressTracker
{
    protected override void SubscribeToProgressIncrease()
    {
        base.SubscribeToProgressIncrease();
        CharacterParamsCard.OnParameterUpgraded += OnUpgraded;
        InAppsManager.OnEndManager += OnUpgraded;
        OnUpgraded();
    }
    
    protected override void UnsubscribeToProgressIncrease()
    {
        base.UnsubscribeToProgressIncrease();
        CharacterParamsCard.OnParameterUpgraded -= OnUpgraded;
        InAppsManager.OnEndManager -= OnUpgraded;
    }
    
    private void OnUpgraded()
    {
        // Example: health 12, strength 9 and endurance 15 give progress 9, so raising only one
        // stat leaves progress unchanged until the lowest one rises.
        float lowestParam = Mathf.Min(
            GameData.GetGameData().MainCharacter.MaxHealth,
            GameData.GetGameData().MainCharacter.MaxSterngth,
            GameData.GetGameData().MainCharacter.MaxEndurence);
        
        SetProgress(lowestParam);
    }
}
