/*
 * Indexes a set of profiles by Id for lookup and keeps their load order for queries by type.
 * ToDictionary throws if two profiles share an Id.
 */
using System.Collections.Generic;
using System.Linq;
using PeldaTia.Framework.Data.Profiles;

namespace PeldaTia.Framework.Data.Maps.Items
{
	/// <summary>
	/// Profiles by id, in the order they were loaded.
	/// </summary>
	public class ProfilesMap
	{
		private readonly List<EntityProfile> _profiles;
		private readonly Dictionary<int, EntityProfile> _byId;

		public ProfilesMap(IEnumerable<EntityProfile> profiles)
		{
			_profiles = profiles.ToList();
			_byId = _profiles.ToDictionary(p => p.Id);
		}

		public EntityProfile Get(int id)
		{
			EntityProfile profile;
			// An unknown id gives null rather than throwing.
			return _byId.TryGetValue(id, out profile) ? profile : null;
		}

		public List<T> OfType<T>() where T : EntityProfile
		{
			return _profiles.OfType<T>().ToList();
		}
	}
}
