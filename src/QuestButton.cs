/*
 * Fills one quest row and lets the player claim a finished step's reward. SetQuest shows the step
 * being worked on, the reward of the step that is ready or else in progress, and star markers for
 * quests with five or more steps, then wires the apply button to ClaimReward. ClaimReward collects
 * the first completed step through ApplyReward, which credits gold and items and saves, then asks
 * QuestSystem to refill its quest pool.
 */
using System;
using System.Linq;
using PeldaTia;
using QuestSystem;
using UiManager;
using UnityEngine;
using UnityEngine.UI;

public class QuestButton : MonoBehaviour
{
    public Image Icon;
    public Text Title;
    public Text Description;
    public Text ProgressText;
    public GameObject RewardButton;
    public GameObject RewardBlock;
    public Text RewardText;
    public Image ProgressBar;
    
    public Image[] Stars;
    public Sprite ActiveStar;
    public Sprite InactiveStar;
    public Sprite StarlessBackground;

    public GameObject CompletedIcon;
    
    [SerializeField] private Button applyButton;
    [SerializeField] private System.Collections.Generic.List<Image> currencyIcons;
    [SerializeField] private System.Collections.Generic.List<Text> amountTexts;
    
    private Quest _quest;

    public void SetQuest(Quest quest)
    {
        _quest = quest;

        Icon.sprite = _quest.Icon;

        // A fully collected quest shows its last step with a full bar; otherwise the first
        // uncollected step is shown.
        if (quest.Collected)
        {
            QuestData currentData = quest.Data[quest.Data.Count - 1];
            
            Title.text = currentData.LocalizedTitle;
            Description.text = currentData.LocalizedDescription;
            ProgressText.text = $"{currentData.CurrentProgress}/{currentData.FinishProgress}";
            ProgressBar.fillAmount = 1f;
            CompletedIcon.SetActive(true);
        }
        else
        {
            QuestData currentData = quest.Data.First(d => !d.Collected);
            
            Title.text = currentData.LocalizedTitle;
            Description.text = currentData.LocalizedDescription;
            ProgressText.text = $"{currentData.CurrentProgress}/{currentData.FinishProgress}";
            // Progress counts from the step's own start, so the bar is empty when CurrentProgress
            // equals StartProgress, whatever the absolute values.
            ProgressBar.fillAmount = (currentData.CurrentProgress - currentData.StartProgress) /
                                     (currentData.FinishProgress - currentData.StartProgress);
            CompletedIcon.SetActive(false);
        }

        // A completed step has a reward waiting, which makes the row clickable and shows the claim
        // button. The label is the localized name of the first reward item, whose icon replaces
        // every currency icon, or else the gold amount.
        var rewardData = quest.Data.FirstOrDefault(d => d.Completed);
        if (rewardData != null)
        {
            GetComponent<Button>().interactable = true;
            RewardButton.SetActive(true);
            string reward;
            if(rewardData.Reward.items.Count > 0)
            {
                reward = XLocalization.Get(ItemManagerAsset.Instance.AllItems[rewardData.Reward.items[0]].ItemName);

                foreach (var i in currencyIcons)
                {
                    i.sprite = ItemManagerAsset.Instance.AllItems[rewardData.Reward.items[0]].Icon;
                }
            }
            else
                reward = rewardData.Reward.GoldAmount.ToString();
                
            foreach (var t in amountTexts)
            {
                t.text = reward;
            }
            
            RewardBlock.SetActive(true);
        }
        else
        {
            GetComponent<Button>().interactable = false;
            RewardButton.SetActive(false);
            // With nothing to claim, the in-progress step's reward is previewed; the block hides
            // when no step is in progress.
            var currentInProgressData = quest.Data.FirstOrDefault(d => d.InProgress);
            
            if (currentInProgressData != null)
            {
                string reward;
                if(currentInProgressData.Reward.items.Count > 0)
                {
                    reward = XLocalization.Get(ItemManagerAsset.Instance.AllItems[currentInProgressData.Reward.items[0]].ItemName);

                    foreach (var i in currencyIcons)
                    {
                        i.sprite = ItemManagerAsset.Instance.AllItems[currentInProgressData.Reward.items[0]].Icon;
                    }
                }
                else
                    reward = currentInProgressData.Reward.GoldAmount.ToString();

                foreach (var t in amountTexts)
                {
                    t.text = reward;
                }
                
                RewardBlock.SetActive(true);
            }
            else
            {
                RewardBlock.SetActive(false);
            }
        }

        // Star i reflects whether step i is collected, so the quest needs at least as many steps
        // as there are stars.
        if (quest.Data.Count < 5)
        {
            GetComponent<Image>().sprite = StarlessBackground;

            foreach (var star in Stars)
            {
                star.gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                var data = quest.Data[i];
                Stars[i].sprite = data.Collected ? ActiveStar : InactiveStar;
            }
        }

        // QuestList makes a new button on each refresh and calls this once per instance.
        applyButton.onClick.AddListener(ClaimReward);
        
        if(quest.IsTutorial)
            applyButton.gameObject.AddComponent<UiManageableElement>().Type = UiManageableElementType.TutorialQuestButton;
    }

    /// <summary>
    /// First throws when no step is completed; the null check covers a button never given a quest.
    /// </summary>
    public void ClaimReward()
    {
        if(_quest == null)
            return;

        _quest.Data.First(d => d.Completed).CollectReward(ApplyReward);
        
        QuestSystem.QuestSystem.Instance.FillQuestPool();
    }

    /// <summary>
    /// Each reward item index becomes a new object in the purchased items, and the game data is
    /// saved once at the end.
    /// </summary>
    private static void ApplyReward(RewardItem item)
    {
        GameData.GetGameData().CurrentGold += item.GoldAmount;
        
        foreach (var itemAsset in item.items)
        {
            var rpgObject = ItemManagerAsset.GenerateRpgObject(ItemManagerAsset.Instance.AllItems[itemAsset]);
            
            GameData.GetGameData().AddPurchasedItem(rpgObject);
        }
        
        GameData.GetGameData().Save();
    }
}
