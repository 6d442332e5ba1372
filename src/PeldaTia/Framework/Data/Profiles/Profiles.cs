using System;
using System.Collections.Generic;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;

namespace PeldaTia.Framework.Data.Profiles
{
	public class TutorialProfile : EntityProfileInGame
	{
		public TutorialModel TutorialModel = new TutorialModel();
	}

	public class DailyQuestProfile : EntityProfileInGame
	{
		public DailyQuestModel DailyQuestModel = new DailyQuestModel();
	}

	/// <summary>
	/// One constellation of the astrology calendar: a star a day, each with its reward, and a
	/// reward for the whole week. Its picture is a prefab whose StarButtons are the days.
	/// </summary>
	public class ConstellationProfile : EntityProfileInGame
	{
		public string Prefab;
		public List<int> DayRewardIds = new List<int>();
		public int WeeklyRewardId;

		public GameObject GetPrefab()
		{
			return Resources.Load<GameObject>(Prefab);
		}
	}

	public class DailyQuestSettingProfile : EntityProfileInGame
	{
		public DailyQuestSettingModel DailyQuestSettingModel = new DailyQuestSettingModel();
	}
}
