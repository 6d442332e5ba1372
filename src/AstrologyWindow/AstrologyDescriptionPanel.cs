using DailyQuestSystem;
using Game.Framework.Systems;
using UnityEngine;

namespace AstrologyWindow
{
	/// <summary>
	/// The astrology window: starts its parts, shows the day or the constellation the player picks
	/// (its texts and reward), opening on today, and collects the daily and weekly rewards through
	/// DailyQuestController.
	/// </summary>
	public class AstrologyDescriptionPanel : MonoBehaviour
	{
		[SerializeField] private ConstellationPanel constellationPanel;
		[SerializeField] private ConstellationTextsController constellationTexts;
		[SerializeField] private QuestTextsController questTexts;
		[SerializeField] private DailyQuestRewardContainer dailyReward;
		[SerializeField] private WeeklyRewardContainer weeklyReward;

		private int constellationIndex;
		private int starIndex;

		private void Start()
		{
			constellationTexts.Init();
			questTexts.Init();
			dailyReward.Init(this);
			weeklyReward.Init(this);
			constellationPanel.OnStarSelected += ShowStar;
			constellationPanel.OnConstellationSelected += ShowConstellation;
			constellationPanel.Init();
			var settings = PlayerDataManager.GetDailyQuestSettingProfile().DailyQuestSettingModel;
			var day = PlayerDataManager.GetDailyQuestData().ProgressDay;
			ShowStar(settings.GetConstellationIndexByProgress(day), settings.GetIndexInConstellationByProgress(day));
		}

		private void ShowStar(int constellation, int star)
		{
			constellationIndex = constellation;
			starIndex = star;
			constellationTexts.HideDescription();
			weeklyReward.HideStarReward();
			questTexts.ShowDescription(constellation, star);
			dailyReward.ShowStarReward(constellation, star);
		}

		private void ShowConstellation(int constellation)
		{
			constellationIndex = constellation;
			questTexts.HideDescription();
			dailyReward.HideStarReward();
			constellationTexts.ShowDescription(constellation);
			weeklyReward.ShowConstellationReward(constellation);
		}

		public void CollectDailyReward()
		{
			DailyQuestController.instance.CollectDailyReward();
			constellationPanel.UpdateStarButtons();
			questTexts.ShowDescription(constellationIndex, starIndex);
		}

		public void CollectWeeklyReward()
		{
			DailyQuestController.instance.CollectWeeklyReward(constellationIndex);
			constellationTexts.ShowDescription(constellationIndex);
		}
	}
}
