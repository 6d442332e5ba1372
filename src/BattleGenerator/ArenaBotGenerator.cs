using DZ_RPG_Engine;
using UnityEngine;

namespace BattleGenerator
{
	/// <summary>
	/// The bots of a deathmatch: each drawn from a window of PoolSize NPCs of the catalogue, which
	/// moves up two NPCs per arena and one per step of the arena's difficulty.
	/// </summary>
	public static class ArenaBotGenerator
	{
		public const int PoolSize = 2;

		public static HumanCharacter[] GenerateAll(HumanCharacter[] bots, int arenaId)
		{
			var npcs = RPGObjectsAsset.Instance.Npcs;
			var first = Mathf.Clamp(arenaId * 2 + DMSettings.GetDifficult(), 0, Mathf.Max(0, npcs.Count - PoolSize));
			for (var i = 0; i < bots.Length; i++)
				bots[i] = npcs[Random.Range(first, Mathf.Min(first + PoolSize, npcs.Count))].GetHuman((int)FractionMask.Enemy);
			return bots;
		}
	}
}
