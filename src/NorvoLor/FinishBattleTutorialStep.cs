/*
 * Runs the closing fight of a battle tutorial. Each frame it gives the opponent's AI a new command
 * when that AI is idle. It revives the player instead of letting them lose, shows a secondary tip
 * when the player takes damage without blocking, and completes the step once the opponent's health
 * reaches zero. A revive sets tryStanding, which UpdateReviving uses on a later frame to start the
 * ragdoll-to-stand action. Order in Update matters: the revive branch returns early, so the tip,
 * the stand-up and the completion check are all skipped on the frame the player is revived.
 */
using System;
using PeldaTia;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller.AI;
using TPC_Controller.DZInteractiveObject;
using NorvoLor;

namespace NorvoLor
{
    public class FinishBattleTutorialStep : TutorialStep
    {
        public FinishBattleTutorialStep(TutorialStepProperty property) : base(property) { }

        /// <summary>
        /// Set by DoRevive and cleared once the stand-up action has been started, so that action
        /// starts at most once per revive.
        /// </summary>
        private bool tryStanding;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            var playerAdapter = gw.ObjTransform.GetComponent<AdapterRPGtoTPC.HumanAdapter>();
            // A new AI job is issued only when the opponent has none and the player's UndeadDelay
            // is negative; DoRevive sets that delay to 5, which holds off new commands after a
            // revive.
            if (playerAdapter.UndeadDelay < 0 && opponentAi._aiController.ActiveJob == null)
                AttackCommandOpponent();

            if (playerCharacter.CurrentHealth <= 0)
            {
                DoRevive();
                // Clearing the job means a fresh command is issued through AttackCommandOpponent
                // on the first later frame where UndeadDelay is below zero.
                opponentAi._aiController.ActiveJob = null;
                return;
            }

            UpdateUnblockedDamageTip();
            UpdateReviving();

            if (opponentCharacter.CurrentHealth <= 0)
                CompleteStep();
        }

        private void UpdateUnblockedDamageTip()
        {
            bool haveDamageInteraction = false;
            bool haveBlockInteraction = false;
            foreach (var interaction in gw.ActiveInteractions)
            {
                // Damage counts only when the player is the submissive object, while any block
                // interaction at all suppresses the tip.
                if (interaction is DamageInteraction && interaction.SubmessiveObject == gw)
                    haveDamageInteraction = true;
                if (interaction is BlockInteraction)
                    haveBlockInteraction = true;
            }

            if (!string.IsNullOrEmpty(property.SecondaryMessage) && haveDamageInteraction && !haveBlockInteraction)
                ShowTip(property.SecondaryMessage);
        }

        private void DoRevive()
        {
            // Restores full health and endurance rather than ending the fight, so the player
            // cannot lose this step.
            playerCharacter.CurrentHealth = playerCharacter.MaxHealth;
            playerCharacter.CurrentEndurence = playerCharacter.MaxEndurence;

            tryStanding = true;

            // Даем время на встаннг
            var playerAdapter =
                TPC_Controller.TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<AdapterRPGtoTPC.HumanAdapter>();
            playerAdapter.UndeadDelay = 5;
        }

        private void UpdateReviving()
        {
            // Until the ragdoll-to-stand action exists, tryStanding stays true and this check
            // repeats every frame.
            if (tryStanding && TPC_Controller.TPCStaticActionListner.TPCHuman.Actions.Moving.RagdollToStand != null)
            {
                gw.Actions.Moving.RagdollToStand.StartAction(null);
                tryStanding = false;
            }
        }

        private void AttackCommandOpponent()
        {
            // Each behaviour type either clears the job or aims a new job at the player's current
            // position or transform; an unlisted type throws.
            switch (property.AiBehaviourType)
            {
                case TutorialAiBehaviourType.NoneBot:
                    if (opponentAi._aiController.ActiveJob != null)
                        opponentAi._aiController.ActiveJob = null;
                    break;

                case TutorialAiBehaviourType.MoveToPoint:
                    var moveToPointJob = new MoveToPointAIJob();
                    moveToPointJob.Point = gw.ObjTransform.position;
                    opponentAi._aiController.ActiveJob = moveToPointJob;
                    break;

                case TutorialAiBehaviourType.Attack:
                    var attackAutomaticJob = new AttackAIJob(opponentCharacter.AILevelMask);
                    attackAutomaticJob.Target = gw.ObjTransform;
                    opponentAi._aiController.ActiveJob = attackAutomaticJob;
                    break;

                case TutorialAiBehaviourType.SequenceAttack:
                    var sequentialAttackJob = new SequentialAttackAiJob(opponentCharacter.AILevelMask, 2, 1);
                    sequentialAttackJob.Target = gw.ObjTransform;
                    opponentAi._aiController.ActiveJob = sequentialAttackJob;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
