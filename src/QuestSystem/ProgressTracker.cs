using UnityEngine;

namespace QuestSystem
{
	/// <summary>
	/// Counts one kind of play for the quest it sits on. Its quest runs it when the quest comes into
	/// play: Init finds the quest and subscribes to the game's events, which advance the quest while
	/// the tracker is subscribed. The quest stops it when finished.
	/// </summary>
	public class ProgressTracker : MonoBehaviour
	{
		protected Quest quest;

		private bool subscribed;

		public void Run()
		{
			Init();
		}

		protected virtual void Init()
		{
			quest = GetComponentInParent<Quest>();
			if (!subscribed)
				SubscribeToProgressIncrease();
		}

		protected virtual void SubscribeToProgressIncrease()
		{
			subscribed = true;
		}

		protected virtual void UnsubscribeToProgressIncrease()
		{
			subscribed = false;
		}

		public void Stop()
		{
			if (subscribed)
				UnsubscribeToProgressIncrease();
		}

		protected void IncreaseProgress(float value)
		{
			if (subscribed)
				quest.AddProgress(value);
		}

		protected void SetProgress(float value)
		{
			if (subscribed)
				quest.SetProgress(value);
		}

		private void OnDestroy()
		{
			Stop();
		}
	}
}
