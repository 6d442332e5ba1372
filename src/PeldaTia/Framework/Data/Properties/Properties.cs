using System;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;

namespace PeldaTia.Framework.Data.Properties
{
	/// <summary>
	/// What a profile's picture is for; a profile keeps one sprite per use.
	/// </summary>
	public enum SpriteUsageTypes
	{
		Icon,
		Big,
		List,
		CloudImage,
		LeagueFightIcon,
		Sword,
		Box,
		BoxOpen
	}

	[Serializable]
	public class SpriteProperty
	{
		public SpriteUsageTypes Usage;
		public Sprite Sprite;
	}

	/// <summary>
	/// A pair of texts: a profile's name and description keys.
	/// </summary>
	[Serializable]
	public class InfoProperty
	{
		public string First;
		public string Second;
	}

	[Serializable]
	public class CurrencyProperty
	{
		public Currency Type;
		public int Amount;
	}

	/// <summary>
	/// The reward for the places FromPosition to ToPosition (1-based); ToPosition below zero means
	/// FromPosition alone.
	/// </summary>
	[Serializable]
	public class RatingRewardProperty
	{
		public int RewardId;
		public int FromPosition;
		public int ToPosition = -1;

		public RewardProfile RewardProfile
		{
			get { return EntityProfilesDb.GetProfile(RewardId) as RewardProfile; }
		}

		public bool Contains(int place)
		{
			return ToPosition < 0 ? place == FromPosition : place >= FromPosition && place <= ToPosition;
		}
	}

	/// <summary>
	/// The player's glory in one arena period. A change of the current arena's points is announced
	/// through GameData.OnArenaGloryChanged.
	/// </summary>
	[Serializable]
	public class ArenaProgressProperty
	{
		public int ArenaId;
		public int IndexArena;
		public int LeaderBoardIndex;
		[SerializeField] private int countPoint;

		public int CountPoint
		{
			get { return countPoint; }
			set
			{
				var old = countPoint;
				countPoint = value;
				if (old != value && GameData.OnArenaGloryChanged != null)
					GameData.OnArenaGloryChanged(old, value);
			}
		}

		public ArenaSettingsProfile ArenaSettingsProfile
		{
			get { return EntityProfilesDb.GetProfile(ArenaId) as ArenaSettingsProfile; }
		}
	}
}
