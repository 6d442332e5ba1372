/*
 * Teaches a held attack. StartStep stores the attack button's existing EventTrigger entries and
 * replaces them with pointer-down and pointer-up handlers that time the hold; it also subscribes
 * to the player's new interactions. In Update, a hold longer than 0.2 s lifts the step's
 * time-scale limit and starts the prepare action, or a forward attack if there is no prepare
 * action, while the opponent's health stays at maximum. The interaction handler doubles an
 * attack's power and flags completion, which follows 1.5 s later. CompleteStep unsubscribes and
 * puts the stored entries back, so it relies on StartStep having run.
 */
using System.Collections.Generic;
using DZTimeScale;
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UiManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NorvoLor
{
    public class HitWithHeavyAttackTutorialStep : TutorialStep
    {
        public HitWithHeavyAttackTutorialStep(TutorialStepProperty property) : base(property) { }

        private Button attackButton;

        /// <summary>
        /// Holds the button's original trigger entries so that CompleteStep can restore them after
        /// the tutorial's own handlers are removed.
        /// </summary>
        private readonly List<EventTrigger.Entry> attackButtonEvents = new List<EventTrigger.Entry>();
        private float pressTime;
        private bool pressed;

        private bool stepCompleted;
        private float stepCompletionDelay = 1.5f;

        public override void StartStep()
        {
            base.StartStep();

            attackButton = UiManageableElementSearcher.instance
                .GetElement(property.ManageablePanelType, property.ManageableElementType, false).GetComponent<Button>();
            var eventTrigger = attackButton.GetComponent<EventTrigger>();
            foreach (var trigger in eventTrigger.triggers)
            {
                attackButtonEvents.Add(trigger);
            }

            // Clearing the list keeps the normal attack handlers from firing while the tutorial
            // controls the button.
            eventTrigger.triggers.Clear();

            EventTrigger.Entry pointerDown = new EventTrigger.Entry();
            pointerDown.callback.AddListener((data) =>
            {
                pressed = true;
                pressTime = 0f;
            });
            pointerDown.eventID = EventTriggerType.PointerDown;
            eventTrigger.triggers.Add(pointerDown);

            EventTrigger.Entry pointerUp = new EventTrigger.Entry();
            pointerUp.callback.AddListener((data) => { pressed = false; });
            pointerUp.eventID = EventTriggerType.PointerUp;
            eventTrigger.triggers.Add(pointerUp);

            TPCStaticActionListner.TPCHuman.OnAddActiveInteraction += OnAddActiveInteraction;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            opponentCharacter.CurrentHealth = opponentCharacter.MaxHealth;

            if (pressed)
            {
                // Unscaled time keeps the 0.2 s threshold in real seconds, whatever the time-scale
                // limit is.
                pressTime += Time.unscaledDeltaTime;
                if (pressTime > 0.2f)
                {
                    TimeScaleManager.Remove(timeScaleLimit);
                    timeScaleLimit = null;
                    if (gw.Actions.Attacks.StartPrepering != null)
                        gw.Actions.Attacks.StartPrepering.StartAction(null);
                    else if (gw.Actions.Attacks.AttackToForward != null)
                    {
                        // Clearing pressed makes the forward attack fire once rather than on every
                        // frame of the hold; the prepare branch above leaves pressed set.
                        pressed = false;
                        gw.Actions.Attacks.AttackToForward.StartAction(null);
                    }
                }
            }

            if (stepCompleted)
            {
                stepCompletionDelay -= deltaTime;
                if (stepCompletionDelay < 0f)
                    CompleteStep();
            }
        }

        private void OnAddActiveInteraction(Interaction obj)
        {
            // Attacks that appear during the first 0.2 s of a hold are ignored; attacks after the
            // threshold or after release get double power and finish the step.
            if (pressed && pressTime < 0.2f)
                return;
            var attackInteraction = obj as AttackInteraction;
            if (attackInteraction != null)
            {
                attackInteraction.PowerMultiplier = 2;
                stepCompleted = true;
            }
        }

        public override void CompleteStep()
        {
            TPCStaticActionListner.TPCHuman.OnAddActiveInteraction -= OnAddActiveInteraction;

            if (opponent.Actions.Moving != null)
                opponent.Actions.Moving.Move.TurnAxis = 0;
            // The tutorial's handlers are removed before the stored originals are added back.
            var eventTrigger = attackButton.GetComponent<EventTrigger>();
            eventTrigger.triggers.Clear();
            foreach (var trigger in attackButtonEvents)
            {
                eventTrigger.triggers.Add(trigger);
            }
            base.CompleteStep();
        }
    }
}
