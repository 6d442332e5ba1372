/*
 * Each click on the sibling Button adds deltaStory to the current account's StoryProgress and
 * saves at once.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorGlory.Admin
{
	public class StoryChange : MonoBehaviour
	{
		[SerializeField] private int deltaStory;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(ChangeValueStory);
		}

		private void ChangeValueStory()
		{
			PlayerDataManager.GetCurrentAccount().StoryProgress += deltaStory;
			PlayerDataManager.SaveProgress();
		}
	}
}
