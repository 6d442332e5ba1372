/*
 * Runs one tutorial at a time as a chain of steps. InitTutorial picks the profile, StartTutorial
 * builds step 0 from the profile's step list, and each step's StepCompleted event makes the
 * controller undo that step's UI changes and build the next one, until the last step ends the
 * tutorial. For each step, StartStep shows its message, disables listed UI elements, spawns its
 * prefabs, highlights its target, toggles player actions and, when the step asks for it, fades the
 * screen around a borrowed element. Update passes frame time to the current step once the tutorial
 * has started. EndTutorial undoes the current step's effects, hides the UI, raises TutorialEnded
 * and stores completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleGenerator;
using DG.Tweening;
using DZTimeScale;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using UiManager;
using UnityEngine;

namespace NorvoLor
{
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Raised by EndTutorial with the finished profile, before completion is written to player
        /// data.
        /// </summary>
        public Action<TutorialProfile> TutorialEnded;
        
        /// <summary>
        /// Candidate tutorial profile ids in play order. InitTutorial takes the first one not yet
        /// completed, its position becomes FightIndex, and the last id decides whether overall
        /// tutorial progress is saved.
        /// </summary>
        [SerializeField]
        protected int[] tutorialIds;

        [SerializeField]
        protected TutorialUi tutorialUi;
        
        protected TutorialProfile tutorialProfile;
        protected TutorialStep currentStep;
        /// <summary>
        /// Index into the profile's TutorialSteps of the running step. It starts at 0 and only
        /// moves forward, in OnStepCompleted.
        /// </summary>
        protected int currentStepIndex = 0;

        /// <summary>
        /// When true, finishing the tutorial whose id is last in tutorialIds also sets
        /// GameData.TutorialProgress to 1.
        /// </summary>
        [SerializeField]
        private bool allowCompleteTutorial;
        
        protected bool started;
        /// <summary>
        /// A single flag for the one step the controller listens to. SubscribeToStep and
        /// UnsubscribeToStep both check it, so the old step must be unsubscribed before the next
        /// step can be subscribed.
        /// </summary>
        private bool subscribedToStep;
        
        /// <summary>
        /// Disable entries currently in force, carried across steps. An element that consecutive
        /// steps both disable stays off instead of being re-enabled and disabled again.
        /// </summary>
        private List<TutorialDisableElementProperty> currentDisabled = new List<TutorialDisableElementProperty>();
        /// <summary>
        /// Prefab instances spawned for steps. RemoveStepGameObjects destroys them when a step is
        /// left.
        /// </summary>
        protected List<GameObject> stepGameObjects = new List<GameObject>();

        public TutorialProfile TutorialProfile
        {
            get { return tutorialProfile; }
        }

        /// <summary>
        /// Position of the chosen profile id within tutorialIds. It is -1 if no profile was chosen,
        /// or if the profile came from battle parameters with an id not in the list. The spawn
        /// system uses it to pick fighter setups.
        /// </summary>
        private int fightIndex = -1;
        public int FightIndex { get { return fightIndex; } } 

        /// <summary>
        /// Must run before StartTutorial. Picks the profile in priority order and shows or hides
        /// the tutorial UI to match. Example: with tutorialIds {10, 11, 12}, no custom battle id
        /// and tutorial 10 already completed, profile 11 is loaded and FightIndex becomes 1.
        /// </summary>
        public virtual void InitTutorial()
        {
            // A tutorial battle with a non-negative customId overrides the list. A negative
            // customId falls through to the list search.
            if (StaticBattleGenerator.CurrentBattleParams != null && StaticBattleGenerator.CurrentBattleParams is BattleTutorial && ((BattleTutorial)StaticBattleGenerator.CurrentBattleParams).customId >= 0)
            {
                var id = ((BattleTutorial) StaticBattleGenerator.CurrentBattleParams).customId;
                tutorialProfile = EntityProfilesDb.GetProfile(id) as TutorialProfile;
                tutorialUi.gameObject.SetActive(true);
                
            }

            // Also reached when the custom id does not resolve to a TutorialProfile, because the
            // as cast then yields null.
            if(tutorialProfile == null)
            {
                foreach(var id in tutorialIds)
                {
                    if(!PlayerDataManager.IsCompletedTutorial(id))
                    {
                        tutorialProfile = EntityProfilesDb.GetProfile(id) as TutorialProfile;
                        tutorialUi.gameObject.SetActive(true);
                        break;
                    }
                }
            }
            if (tutorialProfile == null)
            {
                tutorialUi.gameObject.SetActive(false);
            }
            if (tutorialProfile != null)
            {
                // FindIndex returns -1 when the profile id is not among tutorialIds.
                fightIndex = tutorialIds.ToList().FindIndex(x => x == tutorialProfile.Id);
            }
        }

        /// <summary>
        /// Does nothing when InitTutorial found no profile.
        /// </summary>
        public void StartTutorial()
        {
            if (tutorialProfile == null)
            {
                return;
            }
            MediatorUnityAnalytics.SendEvent($"Started tutorial {tutorialProfile.Id}",null);
            var step = GenerateStep(currentStepIndex);
            started = true;
            StartStep(step);
        }

        /// <summary>
        /// Feeds Time.deltaTime to the running step each frame. Nothing happens before
        /// StartTutorial, or after EndTutorial clears currentStep.
        /// </summary>
        protected virtual void Update()
        {
            if (!started)
            {
                return;
            }
            if (currentStep != null)
            {
                currentStep.Update(Time.deltaTime);
            }
        }

        /// <summary>
        /// Creates the step object for the step type configured at index, which must be within
        /// TutorialSteps. Each type maps to one step class, and every class receives the same
        /// property.
        /// </summary>
        private TutorialStep GenerateStep(int index)
        {
            TutorialStepProperty property = tutorialProfile.TutorialModel.TutorialSteps[index];
            switch (tutorialProfile.TutorialModel.TutorialSteps[index].StepType)
            {
                case TutorialStepType.SimpleHint:
                    return new TutorialStep(property);
                case TutorialStepType.PushButton:
                    return new PushButtonTutorialStep(property);
                case TutorialStepType.Move:
                    return new MoveTutorialStep(property);
                case TutorialStepType.MoveToOpponent:
                    return new MoveToOpponentTutorialStep(property);
                case TutorialStepType.ShowTip:
                    return new ShowTipTutorialStep(property);
                case TutorialStepType.CommandOpponent:
                    return new CommandOpponentTutorialStep(property);
                case TutorialStepType.HitOpponent:
                    return new HitOpponentTutorialStep(property);
                case TutorialStepType.MoveOpponentToPlayer:
                    return new MoveOpponentToPlayerTutorialStep(property);
                case TutorialStepType.FinishBattle:
                    return new FinishBattleTutorialStep(property);
                case TutorialStepType.HitUntilEmptyEnergy:
                    return new HitUntilEmptyEnergy(property);
                case TutorialStepType.BlockHits:
                    return new BlockHitsTutorialStep(property);
                case TutorialStepType.HitWithHeavyAttack:
                    return new HitWithHeavyAttackTutorialStep(property);
                case TutorialStepType.Dodge:
                    return new DodgeTutorialStep(property);
                case TutorialStepType.Kick:
                    return new KickOpponentTutorialStep(property);
                case TutorialStepType.ShowComics:
                    return new ShowComicsTutorialStep(property);
                case TutorialStepType.EnsurePadSelected:
                    return new EnsurePadSelectedTutorialStep(property);
            }
            // Step types without a case here cannot be started.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Applies one step's setup in a fixed order, then starts the step.
        /// </summary>
        protected virtual void StartStep(TutorialStep step)
        {
            MediatorUnityAnalytics.SendEvent($"Started tutorial step {tutorialProfile.Id}_{currentStepIndex}",null);
            // Subscribed before step.StartStep so that StepStarted, which StartStep raises, and
            // any completion during StartStep reach this controller.
            SubscribeToStep(step);
            currentStep = step;
            ShowMessage(step.Message);
            DisableStepElements(step);
            AddStepGameObjects(step);
            HighlightStepTarget(step);
            SetActiveAbilities(step);
            step.StartStep();
            // A step already completed by its own StartStep gets no fade and lends no element.
            if (!step.Completed)
            {
                if (step.Property.UseFade)
                {
                    EnableFade();
                    BorrowElement(step);
                }
            }
        }

        /// <summary>
        /// Brings currentDisabled in line with the new step's list in two passes: first it disables
        /// elements the step adds, then it re-enables those the step no longer lists. Entries match
        /// on panel type plus element type. Example: the previous step disabled A and B and the new
        /// one lists B and C; C is disabled, A is re-enabled, and B stays off untouched. Nothing
        /// changes when no UiManageableElementSearcher instance exists.
        /// </summary>
        private void DisableStepElements(TutorialStep step)
        {
            var searcher = UiManageableElementSearcher.instance;
            if (searcher != null)
            {
                // The Find guard skips pairs that are already disabled, including duplicates
                // within the step's own list.
                foreach (var disableElementData in step.DisableElementProperties)
                {
                    if (
                        currentDisabled.Find(x =>
                            x.ManageableElementType == disableElementData.ManageableElementType &&
                            x.ManageablePanelType == disableElementData.ManageablePanelType) == null)
                    {
                        currentDisabled.Add(disableElementData);
                        DisableElement(disableElementData.ManageablePanelType, disableElementData.ManageableElementType);
                    }
                }
                for (int i = 0; i < currentDisabled.Count; i++)
                {
                    var disableElementData = currentDisabled[i];
                    var newDisableElement = step.DisableElementProperties.Find(x =>
                        x.ManageableElementType == disableElementData.ManageableElementType &&
                        x.ManageablePanelType == disableElementData.ManageablePanelType);
                    if (newDisableElement == null)
                    {
                        currentDisabled.Remove(disableElementData);
                        // Remove shifted the following entries down one slot, so the index steps
                        // back to avoid skipping the next entry.
                        i--;
                        EnableElement(disableElementData.ManageablePanelType, disableElementData.ManageableElementType);
                    }
                }
            }
        }

        /// <summary>
        /// Looks the element up through the searcher and deactivates its GameObject. Callers have
        /// already checked that the searcher instance exists.
        /// </summary>
        private void DisableElement(UiManageablePanelType panelType, UiManageableElementType elementType)
        {
            var searcher = UiManageableElementSearcher.instance;

            var element = searcher.GetElement(panelType, elementType, true);
            element.gameObject.SetActive(false);
        }
        
        private void EnableElement(UiManageablePanelType panelType, UiManageableElementType elementType)
        {
            var searcher = UiManageableElementSearcher.instance;

            var element = searcher.GetElement(panelType, elementType, true);
            element.gameObject.SetActive(true);
        }

        /// <summary>
        /// For each listed user action, sets the matching disable flag to the inverse of Enable.
        /// Undefined entries are ignored and any other unlisted type throws. This controller never
        /// resets these flags when leaving a step; only a later step's entries change them.
        /// </summary>
        private void SetActiveAbilities(TutorialStep step)
        {
            foreach (var action in step.DisableUserActionProperties)
            {
                switch (action.UserActionType)
                {
                    case UserActionType.Undefined:
                        break;
                    case UserActionType.Defence:
                        var defence = FindObjectOfType<BtnBlockOnDown>();
                        // FindObjectOfType searches the scene for that component each time an
                        // entry is applied.
                        defence.disableBlock = !action.Enable;
                        break;
                    case UserActionType.Kick:
                        var kick = FindObjectOfType<TPC_Controller.UI.KickActivator>();
                        kick.disableKick = !action.Enable;
                        break;
                    case UserActionType.Attack:
                        var attack = FindObjectOfType<TPC_Controller.UI.PowerAndSimpleAttackButton>();
                        attack.disablePowerAttack = !action.Enable;
                        break;
                    case UserActionType.MainMenuBack:
                        GladiatorMainMenu.MainMenuManager.Inst.DisableBack = !action.Enable;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        
        /// <summary>
        /// Instantiates the step's prefabs. With no target panel they go to the scene root.
        /// Otherwise they are parented to the target UI element, and any click or swipe hint
        /// component is aimed at its RectTransform. With a panel set but no searcher or no element
        /// found, no prefab is created.
        /// </summary>
        private void AddStepGameObjects(TutorialStep step)
        {
            if (step.Property.ManageablePanelType == UiManageablePanelType.Undefined)
            {
                foreach (var resource in step.Property.PrefabProperties)
                {
                    var go = Instantiate(resource, null);
                    stepGameObjects.Add(go);
                }
                return;
            }
            var searcher = UiManageableElementSearcher.instance;
            if (searcher == null)
            {
                return;
            }

            var element = searcher.GetElement(step.Property.ManageablePanelType, step.Property.ManageableElementType);

            if (element == null)
            {
                return;
            }

            foreach (var resource in step.Property.PrefabProperties)
            {
                var go = Instantiate(resource, element.transform);
                var clickHint = go.GetComponent<ButtonClickHint>();
                if (clickHint != null)
                {
                    clickHint.Target = element.GetComponent<RectTransform>();
                }
                var swipeHint = go.GetComponent<JoystickSwipeHint>();
                if (swipeHint != null)
                {
                    swipeHint.Target = element.GetComponent<RectTransform>();
                }
                stepGameObjects.Add(go);
            }
        }

        /// <summary>
        /// Destroys spawned objects. The list is not cleared, so later calls revisit entries that
        /// Unity has already destroyed; those compare equal to null and are skipped.
        /// </summary>
        private void RemoveStepGameObjects()
        {
            foreach (var go in stepGameObjects)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
        }

        /// <summary>
        /// Starts the HighlightEffect on the step's target element when the step asks for
        /// highlighting. Silently skips if the searcher, the element or the component is missing.
        /// </summary>
        private void HighlightStepTarget(TutorialStep step)
        {
            if (step.Property.HighlightTargetElement)
            {
                var searcher = UiManageableElementSearcher.instance;
                if (searcher == null)
                {
                    return;
                }

                var element = searcher.GetElement(step.Property.ManageablePanelType, step.Property.ManageableElementType);

                if (element == null)
                {
                    return;
                }

                var highlight = element.GetComponent<HighlightEffect>();
                if (highlight == null)
                {
                    return;
                }

                highlight.StartHighlight();
            }
        }

        /// <summary>
        /// Counterpart of HighlightStepTarget: stops the same element's highlight when the step is
        /// left.
        /// </summary>
        private void RemoveHighlighting(TutorialStep step)
        {
            if (step.Property.HighlightTargetElement)
            {
                var searcher = UiManageableElementSearcher.instance;
                if (searcher == null)
                {
                    return;
                }

                var element = searcher.GetElement(step.Property.ManageablePanelType, step.Property.ManageableElementType);

                if (element == null)
                {
                    return;
                }

                var highlight = element.GetComponent<HighlightEffect>();
                if (highlight == null)
                {
                    return;
                }

                highlight.StopHighlight();
            }
        }

        /// <summary>
        /// Hands the target element's RectTransform to the tutorial UI while the fade is on.
        /// ReturnElement gives it back when the step ends.
        /// </summary>
        private void BorrowElement(TutorialStep step)
        {
            var searcher = UiManageableElementSearcher.instance;
            if (searcher == null)
            {
                return;
            }

            var element = searcher.GetElement(step.Property.ManageablePanelType, step.Property.ManageableElementType, true);

            tutorialUi.BorrowElement(element.GetComponent<RectTransform>());
        }

        private void ReturnElement()
        {
            tutorialUi.ReturnElement();
        }

        private void EnableFade()
        {
            tutorialUi.EnableFade();
        }

        private void DisableFade()
        {
            tutorialUi.DisableFade();
        }
        
        /// <summary>
        /// Hooks the controller's handlers to the step's three events, but only if no step is
        /// currently subscribed.
        /// </summary>
        protected virtual void SubscribeToStep(TutorialStep step)
        {
            if (subscribedToStep)
            {
                return;
            }
            step.StepStarted += OnStepStarted;
            step.StepCompleted += OnStepCompleted;
            step.TipShowRequested += StepOnTipShowRequested;
            subscribedToStep = true;
            

        }

        private void OnStepStarted(TutorialStep step)
        {
            
        }

        /// <summary>
        /// On success, advances the index. If steps remain, it clears this step's prefabs, borrowed
        /// element, highlight and fade, then builds and starts the next step; otherwise EndTutorial
        /// does that cleanup. Example: with 3 steps, completing index 2 makes the index 3, which is
        /// not below 3, so the tutorial ends. Disabled UI elements are not restored here; the next
        /// StartStep handles them.
        /// </summary>
        private void OnStepCompleted(TutorialStep step, bool success)
        {
            if (success)
            {
                currentStepIndex++;
                if (currentStepIndex < tutorialProfile.TutorialModel.TutorialSteps.Count)
                {

                    // Unsubscribing first clears subscribedToStep, so the next step's
                    // SubscribeToStep is not skipped.
                    UnsubscribeToStep(step);
                    RemoveStepGameObjects();
                    ReturnElement();
                    RemoveHighlighting(step);
                    if (step.Property.UseFade)
                    {
                        DisableFade();
                    }
                    currentStep = GenerateStep(currentStepIndex);
                    StartStep(currentStep);
                }
                else
                {
                    EndTutorial();
                }
                
            }
            else
            {
                throw new NotImplementedException("[Tutorial] No implementation for tutorial step fail");
            }
        }

        /// <summary>
        /// Lets a running step replace the panel message with a tip.
        /// </summary>
        private void StepOnTipShowRequested(string message)
        {
            ShowMessage(message);
        }

        /// <summary>
        /// Steps pass their MessageKey here, and the message panel receives it unchanged.
        /// </summary>
        private void ShowMessage(string message)
        {
            tutorialUi.messagePanel.SetMessage(message);
        }

        /// <summary>
        /// Removes the three handlers and clears the flag. Does nothing if no step is subscribed.
        /// </summary>
        protected virtual void UnsubscribeToStep(TutorialStep step)
        {
            if (!subscribedToStep)
            {
                return;
            }
            step.StepStarted -= OnStepStarted;
            step.StepCompleted -= OnStepCompleted;
            step.TipShowRequested -= StepOnTipShowRequested;
            subscribedToStep = false;
        }

        /// <summary>
        /// Reached from the last step's completion or by a direct call. Cleans up the current step,
        /// notifies listeners, then stores completion.
        /// </summary>
        public virtual void EndTutorial()
        {
            if (currentStep != null)
            {
                // Unsubscribing before CompleteStep keeps the StepCompleted event it raises from
                // re-entering OnStepCompleted.
                UnsubscribeToStep(currentStep);
                currentStep.CompleteStep();
                RemoveStepGameObjects();
                ReturnElement();
                RemoveHighlighting(currentStep);
                if (currentStep.Property.UseFade)
                {
                    DisableFade();
                }
                currentStep = null;
            }

            tutorialUi.gameObject.SetActive(false);
            // Listeners run before completion is stored and progress is saved.
            if (TutorialEnded != null)
            {
                TutorialEnded(tutorialProfile);
            }
            PlayerDataManager.SetCompeletedTutorial(tutorialProfile.Id, true);
            MediatorUnityAnalytics.SendEvent($"Completed tutorial {tutorialProfile.Id}", null);
            // Progress is set only when completing the tutorial listed last (for example id 12
            // with tutorialIds {10, 11, 12}), and only if allowCompleteTutorial is on.
            if (allowCompleteTutorial && tutorialProfile.Id == this.tutorialIds[this.tutorialIds.Length-1])
            {
                GameData gameData = GameData.GetGameData();
                gameData.TutorialProgress = 1;
                gameData.Save();
            }
            PlayerDataManager.SaveProgress();
        }


    }
}
