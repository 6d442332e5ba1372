using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuestSystem
{
	/// <summary>
	/// The scene's quests (its Quest children): starts them, puts in play those whose activation
	/// conditions are met, and announces activation, progress, finished steps and paid rewards.
	/// </summary>
	public class QuestSystem : MonoBehaviour
	{
		public static QuestSystem Instance;

		public Action<Quest> OnQuestActivated;
		public Action<Quest> OnQuestProgressChanged;
		public Action<Quest> OnQuestFinished;
		public Action<Quest, QuestData> OnQuestStepFinished;
		public Action<Quest, QuestData> OnQuestRewardCollected;

		private Quest[] quests = new Quest[0];

		private void Awake()
		{
			Instance = this;
			quests = GetComponentsInChildren<Quest>();
			foreach (var quest in quests)
				quest.Init();
			FillQuestPool();
		}

		// The quests in play.
		public IEnumerable<Quest> GetAllRegularQuests()
		{
			return quests.Where(q => q.Active);
		}

		public Quest GetRegularQuest(string id)
		{
			return quests.FirstOrDefault(q => q.ID == id);
		}

		// Puts in play every quest whose conditions are now all fulfilled.
		public void FillQuestPool()
		{
			foreach (var quest in quests)
				if (!quest.Active && quest.ConditionsFulfilled)
					quest.Activate();
		}
	}
}
