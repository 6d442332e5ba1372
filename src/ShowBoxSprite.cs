/*
 * Picks the box sprite at start. If a league matches the current story progress, it uses that
 * league's box and hides the sword; otherwise it uses the main story box and shows the sword
 * tinted in the current league colour.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Data.Profiles;

public class ShowBoxSprite : MonoBehaviour
{
    [SerializeField] private Image sword;

    private void Start()
    {

        Image image = GetComponent<Image>();
        // Does nothing if this object has no Image component.
        if (image != null)
        {
            if (PlayerDataManager.GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress) != null)
            {
                image.sprite = PlayerDataManager
                    .GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress).GetSprite(SpriteUsageTypes.Box);
                if (sword != null)
                {
                    sword.gameObject.SetActive(false);
                }
                
            }
            else
            {
                image.sprite = PlayerDataManager.GetMainStory().GetSprite(SpriteUsageTypes.Box);
                if (sword != null)
                {
                    sword.gameObject.SetActive(true);
                    sword.color = PlayerDataManager.GetColorCurrentLeague();
                }
            }
        }

    }
}
