using System;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;

namespace PeldaTia.Framework.Data.Models.Arenas
{
	/// <summary>
	/// The arena glory season that runs now or next, as the title data gives it (server time, Unix
	/// seconds).
	/// </summary>
	[Serializable]
	public class AvailableArenaModel
	{
		public int ArenaId;
		public int ArenaIndex;
		public int LeaderBoardIndex;
		public long StartTime;
		public long EndTime;
		public long NextStartTime;

		public ArenaSettingsProfile ArenaSettingsProfile
		{
			get { return EntityProfilesDb.GetProfile(ArenaId) as ArenaSettingsProfile; }
		}
	}
}
