using UnityEngine;

namespace QuestSystem
{
    /// <summary>
    /// Base for conditions that unlock a quest. Init finds the parent Quest, loads the saved
    /// fulfilled flag and subscribes once. Subclasses hook their events and call Activate, which
    /// sets the flag only the first time, saves it and raises OnConditionFulfilled. Stop and
    /// OnDestroy unsubscribe.
    /// </summary>
    public class ActivationCondition : MonoBehaviour
    {
        [SerializeField] private string conditionID = string.Empty;
        [SerializeField] private bool saveProgress = true;
        
        /// <summary>
        /// Tracks subscription so Init and Stop each call their hook only when the state actually
        /// changes.
        /// </summary>
        protected bool subscribed;
        
        private Quest quest;

        private const string fulfillSaveKey = "Fulfilled";
        
        public virtual bool Fulfilled { get; private set; }

        public event System.Action<ActivationCondition> OnConditionFulfilled;
        
        protected virtual void SubscribeToActivationCondition()
        {
            subscribed = true;
        }
        
        protected virtual void UnsubscribeToActivationCondition()
        {
            subscribed = false;
        }
        
        public virtual void Init()
        {
            // Init must run before Save or Load, because both build the PlayerPrefs key from
            // quest.ID.
            quest = GetComponentInParent<Quest>();
            Load();
            if (!subscribed)
            {
                SubscribeToActivationCondition();
            }
        }
        
        protected void Activate()
        {
            if (!Fulfilled)
            {
                Fulfilled = true;
                Save();
                OnConditionFulfilled?.Invoke(this);
            }
        }
        
        public void Stop()
        {
            if (subscribed)
            {
                UnsubscribeToActivationCondition();
            }
        }

        protected void Save()
        {
            SaveFulfilled();
        }

        protected void SaveFulfilled() 
        {
            if (saveProgress)
            {
                // The key is quest ID, then conditionID, then "Fulfilled", so conditions under one
                // quest need distinct conditionIDs or they share a flag. With saveProgress off
                // nothing is written, but Load still reads the key.
                PlayerPrefs.SetInt($"{quest.ID}{conditionID}{fulfillSaveKey}", Fulfilled ? 1 : 0);   
            }
        }

        protected void Load()
        {
            LoadFulfilled();
        }

        protected void LoadFulfilled()
        {
            Fulfilled = PlayerPrefs.GetInt($"{quest.ID}{conditionID}{fulfillSaveKey}", 0) == 1;
        }

        private void OnDestroy()
        {
            Stop();
        }
    }
}
