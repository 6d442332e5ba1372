/*
 * Loads every EntityProfile asset under Resources/Profiles on the first GetProfile or GetProfiles
 * call. It then answers both from that one cached ProfilesMap, and an unknown id gives null.
 */
using System.Collections.Generic;
using PeldaTia.Framework.Data.Maps.Items;
using UnityEngine;

namespace PeldaTia.Framework.Data.Profiles
{
	/// <summary>
	/// Every profile of the game, loaded once from Resources/Profiles.
	/// </summary>
	public static class EntityProfilesDb
	{
		private static ProfilesMap _map;

		private static ProfilesMap Map
		{
			get
			{
				if (_map == null)
					_map = new ProfilesMap(Resources.LoadAll<EntityProfile>("Profiles"));
				return _map;
			}
		}

		public static EntityProfile GetProfile(int id)
		{
			return Map.Get(id);
		}

		public static List<T> GetProfiles<T>() where T : EntityProfile
		{
			return Map.OfType<T>();
		}
	}
}
