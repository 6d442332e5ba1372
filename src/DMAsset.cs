using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arenas of the deathmatch lobby (Resources/DMAsset); an arena's ArenaId is its index.
/// </summary>
public class DMAsset : ScriptableObject
{
	private static DMAsset _instance;

	public List<ArenaConfiguration> ArenaConfigurations = new List<ArenaConfiguration>();

	public static DMAsset Instance
	{
		get
		{
			if (_instance == null)
				_instance = Resources.Load<DMAsset>("DMAsset");
			return _instance;
		}
	}
}

/// <summary>
/// One arena: the glory that opens it, the bet and the reward, the glory won and lost, and the
/// chance of a tournament ticket after a win.
/// </summary>
[Serializable]
public class ArenaConfiguration
{
	public int ArenaId;
	public string ArenaName;
	public Sprite ArenaSprite;
	public Sprite ArenaLockSprite;
	public int NeedGlory;
	public int Bet;
	public int Reward;
	public int AddGloryForWin;
	public int RemoveGloryForLose;
	public int MaxGloryProgress;
	[Range(0, 1)]
	public float energyRewardChance;

	// Set once the unlock animation has played in this run; not saved.
	public bool Unlocked { get; set; }
}
