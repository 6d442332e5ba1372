/*
 * Confirms leaving a deathmatch. The glory penalty is taken and DMSettings.OnFail runs, gold below
 * zero is raised to zero and saved, then an analytics event named by difficulty is sent and the
 * main menu loads.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GamePauseLeaveDmConfirmBtn : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
        PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint -= DMSettings.CurrentGloryPenalty;
        DMSettings.OnFail();

        if (GameData.GetGameData().CurrentGold < 0)
        {
            GameData.GetGameData().CurrentGold = 0;
        }
        GameData.GetGameData().Save();

        // Difficulties other than 1 to 3 keep the low label.
        var mode = "Menu_DM_low";
        switch (BattleGenerator.StaticBattleGenerator.CurrentBattleParams.ResultHandler.Difficulty)
        {
            case 1: mode = "Menu_DM_low"; break;
            case 2: mode = "Menu_DM_medium"; break;
            case 3: mode = "Menu_DM_high"; break;
        }
        
        MediatorUnityAnalytics.SendEvent(mode, AnalyticEventOnBtnUp.dictionryForAnalityc);
        SceneSwitcher.SwitchScene(PeldaTia.Overseer.Scene.MainMenu);
    }
}
