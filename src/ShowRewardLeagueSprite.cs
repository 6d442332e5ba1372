/*
 * Sets the attached Image to a sprite of the league reward just earned, using the serialized usage
 * type. After a tutorial battle it uses the tutorial league; otherwise it uses the league of the
 * previous story step, or the main story when that step has no league.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Framework.Systems;
using BattleGenerator;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Data.Profiles;

public class ShowRewardLeagueSprite : MonoBehaviour
{
    [SerializeField] private SpriteUsageTypes spriteUsageTypes;
    [SerializeField] private Image sword;

    void Start()
    {
        
        Image image = GetComponent<Image>();
        if (image != null)
        {
            // Tutorial
            if (StaticBattleGenerator.LastResult.StartParams != null &&
                StaticBattleGenerator.LastResult.StartParams.Type == BattleStartParamsType.Tutorial)
            {
                image.sprite = PlayerDataManager.GetTutorialLeagueProfile().GetSprite(spriteUsageTypes);
                if (sword != null)
                {
                    sword.gameObject.SetActive(false);
                }

                return;
            }

            // Uses StoryProgress minus one, one step behind ShowBoxSprite's lookup; for example,
            // at progress 10 this shows the league of step 9.
            if (PlayerDataManager.GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress - 1)
                !=
                null)
            {
                image.sprite = PlayerDataManager
                    .GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress - 1)
                    .GetSprite(spriteUsageTypes);
                if (sword != null)
                {
                    sword.gameObject.SetActive(false);
                }
            }
            else
            {
                // For the fight icon the image itself becomes a tinted sword; for other usages the
                // separate sword, when set, is tinted.
                if (spriteUsageTypes == SpriteUsageTypes.LeagueFightIcon)
                {
                    image.sprite = PlayerDataManager.GetMainStory()
                        .GetSprite(SpriteUsageTypes.Sword);
                    // Tinted with the previous league colour, matching the minus-one lookup above.
                    image.color = PlayerDataManager.GetColorPrevLeague();
                }
                else
                {
                    // The sword is only recoloured in this branch; its active state is left as it
                    // is.
                    image.sprite = PlayerDataManager.GetMainStory().GetSprite(spriteUsageTypes);
                    if (sword != null)
                    {
                        sword.color = PlayerDataManager.GetColorPrevLeague();
                    }
                }
            }
        }
    }
}
