/*
 * Base tutorial step, which the controller's step types subclass. It holds the step's
 * configuration, copies its disabled-element and user-action lists, and raises StepStarted,
 * StepCompleted and TipShowRequested for the controller. StartStep applies an optional slowed time
 * scale and locates the player and one opponent; Update retries those lookups each frame until
 * they succeed. CompleteStep marks the step done, lifts the time-scale limit and reports success.
 * Subclasses use the protected fighter fields and ShowTip.
 */
using System;
using System.Collections.Generic;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using DZTimeScale;
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace NorvoLor
{
    public class TutorialStep
    {
        public event Action<TutorialStep> StepStarted;
        public event Action<TutorialStep, bool> StepCompleted;
        public event Action<string> TipShowRequested;

        protected TutorialStepProperty property;
        protected TimeScaleLimit timeScaleLimit;
        
        protected Human gw;
        protected HumanCharacter playerCharacter;
        protected Human opponent;
        protected HumanCharacter opponentCharacter;
        protected TutorialAi opponentAi;
        protected bool completed;

        /// <summary>
        /// The step's own copies of the property's lists, filled once in the constructor and read
        /// by the controller when the step starts.
        /// </summary>
        private List<TutorialDisableElementProperty> disableElementProperties =
            new List<TutorialDisableElementProperty>();

        private List<DisableUserActionProperty> disableUserActionProperties =
            new List<DisableUserActionProperty>();

        public TutorialStep(TutorialStepProperty property)
        {
            this.property = property;
            disableElementProperties.AddRange(property.DisableElementList);
            disableUserActionProperties.AddRange(property.DisableUserActionList);
        }

        public TutorialStepProperty Property
        {
            get { return property; }
        }

        public List<TutorialDisableElementProperty> DisableElementProperties
        {
            get { return disableElementProperties; }
        }

        public List<DisableUserActionProperty> DisableUserActionProperties
        {
            get { return disableUserActionProperties; }
        }

        public string Message
        {
            get { return property.MessageKey; }
        }

        public bool Completed
        {
            get { return completed; }
        }
        
        public virtual void StartStep()
        {
            if (StepStarted != null)
            {
                StepStarted(this);
            }

            // Only values below 1 install a limit; for example, 0.5 slows the game while the step
            // runs. Values of 1 or more leave the time scale untouched.
            if (property.TimeScale < 1f)
            {
                timeScaleLimit = new TimeScaleLimit(property.TimeScale);
                TimeScaleManager.Add(timeScaleLimit);
            }
            
            // The player may not exist yet; Update repeats this lookup until it succeeds.
            if (gw == null)
            {
                gw = TPCStaticActionListner.TPCHuman;
                if (gw != null)
                {
                    playerCharacter = RPGGOTransformsManager.GetRPGGO(gw.ObjTransform) as HumanCharacter;
                }
            }

            if (opponent == null)
            {
                // Takes the last non-player Human in the list, because the loop does not stop at
                // the first match. Every Human here must carry a HumanAdapter component.
                foreach (var interactiveObject in InteractiveObject.GetAll())
                { 
                    var human = interactiveObject as Human;
                    if (human != null &&
                        !human.ObjTransform.GetComponent<HumanAdapter>().HumanRPGObject.ControlledByPlayer)
                    {
                        opponent = human;
                        opponentCharacter = RPGGOTransformsManager.GetRPGGO(human.ObjTransform) as HumanCharacter;
                        opponentAi = human.ObjTransform.GetComponent<TutorialAi>();
                    }
                }
            }
        }

        /// <summary>
        /// The base version only retries the player and opponent lookups; subclasses can override
        /// it.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            if (gw == null)
            {
                gw = TPCStaticActionListner.TPCHuman;
                if (gw != null)
                {
                    playerCharacter = RPGGOTransformsManager.GetRPGGO(gw.ObjTransform) as HumanCharacter;
                }
            }
            
            if (opponent == null)
            {
                foreach (var interactiveObject in InteractiveObject.GetAll())
                {
                    var human = interactiveObject as Human;
                    if (human != null &&
                        !human.ObjTransform.GetComponent<HumanAdapter>().HumanRPGObject.ControlledByPlayer)
                    {
                        opponent = human;
                        opponentCharacter = RPGGOTransformsManager.GetRPGGO(human.ObjTransform) as HumanCharacter;
                        opponentAi = human.ObjTransform.GetComponent<TutorialAi>();
                    }
                }
            }
        }

        /// <summary>
        /// The time-scale limit is removed before StepCompleted fires, so the controller's next
        /// StartStep runs after this step's limit is gone.
        /// </summary>
        public virtual void CompleteStep()
        {
            completed = true;
            if (timeScaleLimit != null)
            {
                TimeScaleManager.Remove(timeScaleLimit);
            }
            if (StepCompleted != null)
            {
                StepCompleted(this, true);
            }
        }

        /// <summary>
        /// Subclasses call this to have the controller show a tip while the step runs.
        /// </summary>
        protected void ShowTip(string message)
        {
            if (TipShowRequested != null)
            {
                TipShowRequested(message);
            }
        }
    }
}
