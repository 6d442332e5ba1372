/*
 * Handles the pause menu's leave button. With no current battle it goes straight to the main menu,
 * and in a story battle it sends an analytics event and leaves. Otherwise it only hides and shows
 * the configured elements, leaving the scene as is.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.EventSystems;

public class GamePauseMenuBtn : MonoBehaviour, IPointerUpHandler
{
	[SerializeField]
	private GameObject[] _hideElements = new GameObject[0];
	[SerializeField]
	private GameObject[] _showElements = new GameObject[0];

	public void OnPointerUp(PointerEventData eventData)
	{
		if (BattleGenerator.StaticBattleGenerator.CurrentBattleParams == null)
		{
			SceneSwitcher.SwitchScene(PeldaTia.Overseer.Scene.MainMenu);
		}
		else if (BattleGenerator.StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress > 0)
		{
			OnUpStoryLogic();
		}
		else
		{
			OnUpDeathMatchLogic();
		}
	}

	private void OnUpStoryLogic()
	{
		// Names the story stage being played, one past the stored progress.
		var mode = "Menu_Story_" + (PlayerDataManager.GetCurrentAccount().StoryProgress + 1);
		MediatorUnityAnalytics.SendEvent(mode, AnalyticEventOnBtnUp.dictionryForAnalityc);

        SceneSwitcher.SwitchScene(PeldaTia.Overseer.Scene.MainMenu);
    }

	private void OnUpDeathMatchLogic()
	{
		foreach (GameObject item in _hideElements)
		{
			item.SetActive(false);
		}
		foreach (GameObject item2 in _showElements)
		{
			item2.SetActive(true);
		}
	}
}
