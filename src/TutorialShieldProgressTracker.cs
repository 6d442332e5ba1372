/*
 * On Init, calls quest.MaxProgress(1) after the base setup, with no event subscriptions of its
 * own.
 */
using QuestSystem;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

public class TutorialShieldProgressTracker : ProgressTracker
{
    protected override void Init()
    {
        base.Init();
        quest.MaxProgress(1);
    }
}
