/*
 * Fulfills a condition when watched quests finish. After Init it listens to
 * QuestSystem.Instance.OnQuestFinished. When a quest listed in QuestIds finishes, Any mode
 * activates at once, and All mode activates only when every listed quest reports Completed.
 */
using System.Collections.Generic;

using UnityEngine;

namespace QuestSystem
{
    public class QuestFinishedActivationCondition : ActivationCondition
    {
        public Mode mode = Mode.Any;

        public List<string> QuestIds = new List<string>();

        protected override void SubscribeToActivationCondition()
        {
            base.SubscribeToActivationCondition();
            // If QuestSystem.Instance is missing at subscribe time, no handler is added, yet
            // subscribed is still set to true.
            if (QuestSystem.Instance != null)
            {
                QuestSystem.Instance.OnQuestFinished += ActivateQuest;
            }
        }
        
        protected override void UnsubscribeToActivationCondition()
        {
            base.UnsubscribeToActivationCondition();
            if (QuestSystem.Instance != null)
            {
                QuestSystem.Instance.OnQuestFinished -= ActivateQuest;
            }
        }
        
        public enum Mode { Any, All }

        public override void Init()
        {
            base.Init();
        }
        
        /// <summary>
        /// Logs an error for each listed id that QuestSystem cannot find, or a single success
        /// message if all of them exist.
        /// </summary>
        private void Validate()
        {
            var noError = true; 
            
            foreach (var questID in QuestIds)
            {
                if (QuestSystem.Instance.GetRegularQuest(questID) == null)
                {
                    noError = false;
                    Debug.LogError($"{gameObject.name} quest requred incorrect quest {questID} to complete for activation");
                }
            }
            
            if (noError)
            { 
                Debug.Log($"{gameObject.name} quest validation have completed successfully");
            }
        }
        
        private void ActivateQuest(Quest finished)
        {
            // Finishes of quests not listed in QuestIds are ignored.
            if(QuestIds.Contains(finished.ID))
            {
                switch (mode)
                {
                    case Mode.Any:
                        Activate();
                        Debug.Log("ASDASD");
                        break;
                    case Mode.All:
                        if (AllQuestsFinished())
                        {
                            Activate();
                            Debug.Log("ASDASD");
                        }
                        break;
                }
            }
        }
        
        /// <summary>
        /// Stops at the first incomplete quest. An empty list would give true, but ActivateQuest
        /// never reaches this with an empty list, because the finished id must be in it.
        /// </summary>
        private bool AllQuestsFinished()
        {
            var allOpened = true;
            foreach (var questID in QuestIds)
            {
                var quest = QuestSystem.Instance.GetRegularQuest(questID);
                if (!quest.Completed)
                {
                    allOpened = false;
                    break;
                }
            }
            return allOpened;
        }
    }
}
