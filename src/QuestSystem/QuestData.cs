using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuestSystem
{
	/// <summary>
	/// One step of a quest: its texts (localisation keys; the description gets the goal as {0}), its
	/// goal on the quest's count, counted from the previous step's goal, and its reward.
	/// </summary>
	[Serializable]
	public class QuestData
	{
		public string Title;
		public string Description;
		public float FinishProgress;
		public RewardItem Reward = new RewardItem();

		[NonSerialized] private Quest quest;
		[NonSerialized] private int index;

		public float StartProgress { get; private set; }

		public float CurrentProgress
		{
			get { return Mathf.Floor(Mathf.Clamp(quest.Progress, StartProgress, FinishProgress)); }
		}

		public string LocalizedTitle
		{
			get { return XLocalization.Get(Title); }
		}

		public string LocalizedDescription
		{
			get { return string.Format(XLocalization.Get(Description), FinishProgress); }
		}

		public bool Finished
		{
			get { return quest.Progress >= FinishProgress; }
		}

		public bool Collected
		{
			get { return index < quest.CollectedSteps; }
		}

		// Finished and not yet paid.
		public bool Completed
		{
			get { return Finished && !Collected; }
		}

		public bool InProgress
		{
			get { return !Finished && quest.Progress >= StartProgress; }
		}

		public void Init(Quest owner, int stepIndex, float startProgress)
		{
			quest = owner;
			index = stepIndex;
			StartProgress = startProgress;
		}

		public void CollectReward(Action<RewardItem> applyReward)
		{
			quest.Collect(this, applyReward);
		}
	}

	/// <summary>
	/// A quest step's reward: gold and items (indices into ItemManagerAsset's AllItems).
	/// </summary>
	[Serializable]
	public class RewardItem
	{
		public int GoldAmount;
		public List<int> items = new List<int>();
	}
}
