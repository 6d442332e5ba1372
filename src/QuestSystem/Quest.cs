using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuestSystem
{
	/// <summary>
	/// A quest of steps on one running count (kills, gold spent, ...): a step is finished when the
	/// count reaches its goal and pays its reward once claimed, in order. It is in play once all its
	/// activation conditions are fulfilled; its trackers advance the count. The count and the claimed
	/// steps are kept in PlayerPrefs.
	/// </summary>
	public class Quest : MonoBehaviour
	{
		public string ID;
		public Sprite Icon;
		public bool IsTutorial;
		public List<QuestData> Data = new List<QuestData>();

		private ActivationCondition[] conditions = new ActivationCondition[0];
		private ProgressTracker[] trackers = new ProgressTracker[0];

		public bool Active { get; private set; }
		public float Progress { get; private set; }
		public int CollectedSteps { get; private set; }

		public bool Completed
		{
			get { return Data.All(d => d.Finished); }
		}

		public bool Collected
		{
			get { return CollectedSteps >= Data.Count; }
		}

		public QuestData CurrentData
		{
			get { return Data.FirstOrDefault(d => d.InProgress) ?? Data[Data.Count - 1]; }
		}

		public bool ConditionsFulfilled
		{
			get { return conditions.All(c => c.Fulfilled); }
		}

		public void Init()
		{
			Progress = PlayerPrefs.GetFloat(ID + "Progress", 0f);
			CollectedSteps = PlayerPrefs.GetInt(ID + "Collected", 0);
			for (var i = 0; i < Data.Count; i++)
				Data[i].Init(this, i, i > 0 ? Data[i - 1].FinishProgress : 0f);
			trackers = GetComponentsInChildren<ProgressTracker>();
			conditions = GetComponents<ActivationCondition>();
			foreach (var condition in conditions)
			{
				condition.Init();
				condition.OnConditionFulfilled += c => QuestSystem.Instance.FillQuestPool();
			}
		}

		public void Activate()
		{
			Active = true;
			if (!Completed)
				foreach (var tracker in trackers)
					tracker.Run();
			QuestSystem.Instance.OnQuestActivated?.Invoke(this);
		}

		// Raises the count to at least the value given.
		public void MaxProgress(float value)
		{
			if (value > Progress)
				SetProgress(value);
		}

		public void AddProgress(float value)
		{
			SetProgress(Progress + value);
		}

		public void SetProgress(float value)
		{
			if (!Active || Completed || value == Progress)
				return;
			var open = Data.Where(d => !d.Finished).ToList();
			Progress = value;
			PlayerPrefs.SetFloat(ID + "Progress", Progress);
			var system = QuestSystem.Instance;
			system.OnQuestProgressChanged?.Invoke(this);
			foreach (var step in open.Where(d => d.Finished))
				system.OnQuestStepFinished?.Invoke(this, step);
			if (Completed)
			{
				foreach (var tracker in trackers)
					tracker.Stop();
				system.OnQuestFinished?.Invoke(this);
			}
		}

		// Pays the first finished step not yet paid.
		public void Collect(QuestData step, Action<RewardItem> applyReward)
		{
			if (!step.Completed)
				return;
			CollectedSteps++;
			PlayerPrefs.SetInt(ID + "Collected", CollectedSteps);
			applyReward(step.Reward);
			QuestSystem.Instance.OnQuestRewardCollected?.Invoke(this, step);
		}
	}
}
