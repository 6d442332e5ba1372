using System.Collections.Generic;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;

namespace PeldaTia.Framework.Data.Profiles
{
	/// <summary>
	/// A game data record (an asset under Resources/Profiles), found by its id. Name and Description
	/// are localisation keys kept in Entity.Info.
	/// </summary>
	public class EntityProfile : ScriptableObject
	{
		public int Id;
		public EntityModel Entity = new EntityModel();

		public string Name
		{
			get { return Entity.Info.First; }
		}

		public string Description
		{
			get { return Entity.Info.Second; }
		}
	}

	/// <summary>
	/// A profile shown in the game, with its pictures.
	/// </summary>
	public class EntityProfileInGame : EntityProfile
	{
		public List<SpriteProperty> Sprites = new List<SpriteProperty>();

		public Sprite GetSprite(SpriteUsageTypes usage = SpriteUsageTypes.Icon)
		{
			var found = Sprites.Find(s => s.Usage == usage);
			return found != null ? found.Sprite : null;
		}
	}
}
