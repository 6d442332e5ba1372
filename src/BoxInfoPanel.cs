/*
 * Fills this panel with the currency rewards of the player's current league box. If no league
 * matches the current story progress, it uses the main story's rewards instead, and it rebuilds
 * the list from scratch on each activation.
 */
using Game.Framework.Systems;
using GladiatorMainMenu;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

public class BoxInfoPanel : MonoBehaviour
{
    [SerializeField] private RectTransform rewardContainer;
    [SerializeField] private RewardElement prefabReward;
    

    private void Awake()
    {
        // Starts hidden, so the rewards are built only when something activates the panel and
        // OnEnable runs.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        RewardProfile rewardProfile = null;

        if (PlayerDataManager.GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress) != null)
        {
            rewardProfile = PlayerDataManager
                .GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress).StoryLeagueModel
                .RewardProfile;
        }
        else
        {
            rewardProfile = PlayerDataManager.GetMainStory().StoryModel.RewardProfile;
        }


        // Old elements are destroyed at end of frame, so repeated opens do not stack duplicate
        // entries.
        foreach (Transform transform in rewardContainer)
        {
            Destroy(transform.gameObject);
        }

        foreach (var currencyProperty in rewardProfile.RewardModel.CurrencyReward)
        {
            var element = Instantiate(prefabReward, rewardContainer);
            element.Init(currencyProperty);
        }
    }
}
