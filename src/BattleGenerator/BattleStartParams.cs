using System.Collections.Generic;
using System.Linq;
using DZ_RPG_Engine;
using PeldaTia.Framework.Data.Models.Items;

namespace BattleGenerator
{
	public enum BattleStartParamsType
	{
		DeathMatch,
		CommandMatch,
		BattleRoyal,
		Tutorial
	}

	/// <summary>
	/// What a battle is: its kind, its scene, its fighters, the boosters it takes into account and
	/// the handler that awards its result.
	/// </summary>
	public abstract class BattleStartParams
	{
		protected BattleStartParams(BattleStartParamsType type, int sceneId, BattleResultHandler resultHandler)
		{
			Type = type;
			SceneID = sceneId;
			ResultHandler = resultHandler;
		}

		public BattleStartParamsType Type { get; private set; }
		public int SceneID { get; private set; }
		public BattleResultHandler ResultHandler { get; private set; }
		public List<BoosterProperty> BoosterProfiles { get; set; } = new List<BoosterProperty>();
		public abstract int EnemiesCount { get; }

		public virtual string SceneName
		{
			get { return "Arena" + SceneID; }
		}
	}

	/// <summary>
	/// Every fighter against every other; Warriors[0] is the player.
	/// </summary>
	public class BattleSPDeathMatch : BattleStartParams
	{
		public BattleSPDeathMatch(int sceneId, BattleResultHandler resultHandler, HumanCharacter[] warriors)
			: this(BattleStartParamsType.DeathMatch, sceneId, resultHandler, warriors)
		{
		}

		protected BattleSPDeathMatch(BattleStartParamsType type, int sceneId, BattleResultHandler resultHandler, HumanCharacter[] warriors)
			: base(type, sceneId, resultHandler)
		{
			Warriors = warriors;
		}

		public HumanCharacter[] Warriors { get; private set; }

		public override int EnemiesCount
		{
			get { return Warriors.Length - 1; }
		}
	}

	/// <summary>
	/// A tournament fight: a free-for-all of the player and the rivals.
	/// </summary>
	public class BattleRoyalStartParams : BattleSPDeathMatch
	{
		public BattleRoyalStartParams(int sceneId, BattleResultHandler resultHandler, HumanCharacter[] warriors)
			: base(BattleStartParamsType.BattleRoyal, sceneId, resultHandler, warriors)
		{
		}
	}

	/// <summary>
	/// Teams of fighters; team 0 is the player's, the player first in it.
	/// </summary>
	public class BattleSPCommandMatchParams : BattleStartParams
	{
		public BattleSPCommandMatchParams(int sceneId, BattleResultHandler resultHandler, HumanCharacter[][] wariors)
			: base(BattleStartParamsType.CommandMatch, sceneId, resultHandler)
		{
			Wariors = wariors;
		}

		public HumanCharacter[][] Wariors { get; private set; }

		public override int EnemiesCount
		{
			get { return Wariors.Skip(1).Sum(team => team.Length); }
		}
	}

	/// <summary>
	/// The tutorial fight; customId forces a tutorial profile when it is 0 or more.
	/// </summary>
	public class BattleTutorial : BattleStartParams
	{
		public int customId;

		// Difficulty 0 keeps the handler from sending arena analytics.
		public BattleTutorial(int customId) : base(BattleStartParamsType.Tutorial, 0, new BattleResultHandler(0, 0, 0, 0))
		{
			this.customId = customId;
		}

		public override int EnemiesCount
		{
			get { return 1; }
		}

		public override string SceneName
		{
			get { return "Tutorial"; }
		}
	}
}
