/*
 * Writes into the attached Text how many fights remain until the next box, using tutorial counts
 * while TutorialProgress is 0 and current-league counts otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Framework.Systems;

public class ShowFightNextBox : MonoBehaviour
{
    

    // Start is called before the first frame update
    void Start()
    {
        int fight = 0;
        
        if (GameData.GetGameData().TutorialProgress == 0)
        {
            // tutorial
            fight = PlayerDataManager.GetTutorialCountFight() -
                    PlayerDataManager.GetTutorialProgressInLeague();
        }
        else
        {
            fight = PlayerDataManager.GetCurrentLeagueCountFight() - PlayerDataManager.GetCurrentLeagueProgress();
        }

        // For example, 5 fights with progress 3 replaces {[count]} with 2; the difference is not
        // clamped.
        GetComponent<Text>().text = XLocalization.Get("fight@next@box").Replace("{[count]}", 
            fight.ToString());

    }
}
