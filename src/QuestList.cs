/*
 * Shows a QuestButton for every regular quest, most complete first, and rebuilds the whole list
 * whenever QuestSystem reports a reward collected, a quest activated, a step finished or progress
 * changed. Handlers are attached in Awake and detached in OnDestroy so the QuestSystem instance
 * does not call a destroyed list.
 */
using System.Linq;
using QuestSystem;
using UnityEngine;

public class QuestList : MonoBehaviour
{
   public QuestButton ButtonPrefab;

   private void Awake()
   {
      SpawnButtons();

      QuestSystem.QuestSystem.Instance.OnQuestRewardCollected += OnQuestRewardCollected;
      QuestSystem.QuestSystem.Instance.OnQuestActivated += OnQuestActivated;
      QuestSystem.QuestSystem.Instance.OnQuestStepFinished += OnQuestRewardCollected;
      QuestSystem.QuestSystem.Instance.OnQuestProgressChanged += OnQuestActivated;
   }

   private void OnDestroy()
   {
      QuestSystem.QuestSystem.Instance.OnQuestRewardCollected -= OnQuestRewardCollected;
      QuestSystem.QuestSystem.Instance.OnQuestActivated -= OnQuestActivated;
      QuestSystem.QuestSystem.Instance.OnQuestStepFinished -= OnQuestRewardCollected;
      QuestSystem.QuestSystem.Instance.OnQuestProgressChanged -= OnQuestActivated;
   }

   /// <summary>
   /// Rebuilds everything instead of updating one row; the quest argument is unused.
   /// </summary>
   private void OnQuestActivated(Quest quest1)
   {
      foreach (Transform child in transform)
      {
         Destroy(child.gameObject);
      }
      
      SpawnButtons();
   }

   private void OnQuestRewardCollected(Quest quest1, QuestData questData)
   {
      foreach (Transform child in transform)
      {
         Destroy(child.gameObject);
      }
      
      SpawnButtons();
   }

   private void SpawnButtons()
   {
      var allRegularQuests = QuestSystem.QuestSystem.Instance.GetAllRegularQuests().OrderByDescending(GetQuestCompletion);
      foreach (var quest in allRegularQuests)
      {
         var button = Instantiate(ButtonPrefab, transform);
         button.SetQuest(quest);
      }
   }

   /// <summary>
   /// Sort key: 1 when a reward is waiting, 0.999 for a completed quest with nothing to claim so it
   /// sits just below, otherwise the current step's progress fraction.
   /// </summary>
   private float GetQuestCompletion(Quest quest)
   {
      if (quest.Data.Any(d => d.Completed))
         return 1f;

      if (quest.Completed)
         return 0.999f;

      return (quest.CurrentData.CurrentProgress - quest.CurrentData.StartProgress) /
             (quest.CurrentData.FinishProgress - quest.CurrentData.StartProgress);
   }
}
