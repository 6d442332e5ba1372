using System;
using System.Linq;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
	/// <summary>
	/// Shows how long the player's booster of the given kind still runs.
	/// </summary>
	public class ActiveBoosterTimeLeftPanel : MonoBehaviour
	{
		[SerializeField] private Text timeLeftText;

		private BoosterProperty booster;

		public void Init(BoosterProfile boosterProfile)
		{
			booster = PlayerDataManager.GetCurrentAccount().Boosters.Where(b => b.BoosterId == boosterProfile.Id).OrderByDescending(b => b.EndTime).FirstOrDefault();
			Update();
		}

		private void Update()
		{
			if (booster == null)
				return;
			var now = new DateTimeOffset(DateTime.SpecifyKind(PlayerDataManager.ServerTime, DateTimeKind.Utc)).ToUnixTimeSeconds();
			timeLeftText.text = PlayerDataManager.ConvertToString((int)(booster.EndTime - now));
		}
	}
}
