/*
 * Holds the player's saved game state as one lazily created shared instance. That state covers the
 * main character, owned items, gold, tutorial and unlock values, completed purchase IDs and gold
 * rewards due on later dates. GetGameData returns the cached instance, reads one from the binary
 * save file, or builds a fresh one when no usable file exists, and Save writes the whole instance
 * back. Purchase handlers grant items and gold and queue daily rewards, which
 * TryExecuteRewardsOnCurrentDate later pays out. Both reschedule a local notification for the next
 * pending reward, and every gold change goes through CurrentGold.
 */
using DZ_RPG_Engine;
using Game.Framework.Systems;
using GladiatorMainMenu;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Serializable because Save writes the whole object graph with BinaryFormatter; static members
/// such as the events and _instance are not part of the stored data.
/// </summary>
[Serializable]
public class GameData
{
	private HumanCharacter _mainCharacter;
	private int _tutorialProgress;

	private int _currentProgress;
	public static System.Action<int, int> OnArenaGloryChanged;

	private int _currentArenaGlory;
	
	private int _currentGold;
	public static System.Action<int> OnGoldChanged;

	public static System.Action OnSaved;

	

	/// <summary>
	/// File name under Application.persistentDataPath shared by Save, GetGameData and
	/// RemoveSaveFile; a different name would leave existing saves unread.
	/// </summary>
	internal const string _saveFileName = "gladiatorSaveFile_ver03.bin";

	private static GameData _instance;

	private List<RPGGameObject> _purchasedItems = new List<RPGGameObject>();

    public static Action<int> OnProgressChanged = null;

    /// <summary>
    /// -1 stands for no after-story progress; the PlayerPrefs conversion in GetGameData only ever
    /// raises it to a positive index.
    /// </summary>
    private int _afterStoryProgress = -1;

	private List<string> _complitedNonConcumeblePurchases = new List<string>();

	/// <summary>
	/// Gold payouts still owed; InAppNotificationCheck treats the entry at index 0 as the next one.
	/// </summary>
	private List<GoldRewardByDate> _rewardsByDates = new List<GoldRewardByDate>();

	/// <summary>
	/// One scheduled payout: the gold amount, the date after which it may be paid and the purchase
	/// ID that queued it (empty by default).
	/// </summary>
	[Serializable]
	public struct GoldRewardByDate
	{
		private int _gold;
		private DateTime _date;
		private string _id;

		public GoldRewardByDate(int gold, DateTime date, string id = "")
		{
			_gold = gold;
			_date = date;
			_id = id;
		}

		public int Gold { get { return _gold; } }

		public DateTime Date { get { return _date; } }

		public string ID { get { return _id; } }


	}

	/// <summary>
	/// BinaryFormatter restores fields without running constructors, so the starting blade (weapon
	/// 3) is recorded as purchased and put in the character's hand only for fresh data.
	/// </summary>
	protected GameData()
	{
		_mainCharacter = new HumanCharacter(Vector3.zero, default(Quaternion), 3, 10f, 80f);
		_mainCharacter.ControlledByPlayer = true;
        var weapon = RPGObjectsAsset.Instance.GetWeapon(3,WeaponType.Blade);
        this.AddPurchasedItem(weapon);
        _mainCharacter.ClosedOnHuman.TryCarryObject(CarringType.WeaponInHand, weapon);
    }

	public HumanCharacter MainCharacter
	{
		get
		{
			return _mainCharacter;
		}
	}

	public void AddPurchasedItem(RPGGameObject rpgGameObject)
	{
		_purchasedItems.Add(rpgGameObject);
	}

	/// <summary>
	/// Returns a copy, so callers can't change the owned-items list through the array.
	/// </summary>
	public RPGGameObject[] GetPurchasedItems()
	{
		return _purchasedItems.ToArray();
	}

	public void ClearPuchasedItems()
	{
		_purchasedItems.Clear();
	}

	public int TutorialProgress
	{
		get { return _tutorialProgress; }
		set
		{
			// Tutorial progress isn't affects PlayerDataManager's story progress.
			_tutorialProgress = value;
		}
	}

	/// <summary>
	/// Obsolete with error set, so any remaining use fails to compile; the setter clamps negative
	/// values to zero before storing.
	/// </summary>
	[Obsolete("Old data. Use PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint instead.", true)]
	public int CurrentArenaGlory
	{
		get
		{
			return _currentArenaGlory;
		}
		set
		{
			int val = value;
			if(val < 0)
			{
				val = 0;
			}

			if(_currentArenaGlory != value && OnArenaGloryChanged != null)
			{
				OnArenaGloryChanged(_currentArenaGlory, val);
			}

			_currentArenaGlory = val;
		}
	}

	public int CurrentGold
    {
        get
        {
            return _currentGold;
        }
		// Listeners run only when the value changes, and the field is assigned before the call, so
		// a listener reading CurrentGold sees the new amount.
		set
		{
			if(_currentGold != value && OnGoldChanged != null)
			{
				_currentGold = value;
				OnGoldChanged(value);
			}
			_currentGold = value;
		}
    }

	public List<string> ComplitedNonConcumeblePurchases
	{
		get { return _complitedNonConcumeblePurchases; }
		set { _complitedNonConcumeblePurchases = value; }
	}

	public List<GoldRewardByDate> RewardsByDates
	{
		get { return _rewardsByDates; }
		set { _rewardsByDates = value; }
	}

	/// <summary>
	/// Pays every reward whose date has passed, removes it from the queue and returns the paid
	/// entries. Each payout goes through CurrentGold, so OnGoldChanged fires once per reward, and
	/// the notification is rescheduled afterwards.
	/// </summary>
	public GoldRewardByDate[] TryExecuteRewardsOnCurrentDate()
	{
		List<GoldRewardByDate> result = new List<GoldRewardByDate>();
		for (int i = 0; i < _rewardsByDates.Count; i++)
		{
			if (DateTime.Now > _rewardsByDates[i].Date)
			{
				CurrentGold += _rewardsByDates[i].Gold;
				result.Add(_rewardsByDates[i]);
				_rewardsByDates.RemoveAt(i);
				// Steps back so the entry that shifted into this slot is checked too: with due
				// entries at 0 and 1, removing 0 and setting i to -1 makes the next pass test the
				// former entry 1 at index 0.
				i--;
			}
		}

		InAppNotificationCheck();
		return result.ToArray();
	}

	private int unlockArenaMode = -1;
	private int unlockTournamentMode = -1;

    public int UnlockArenaMode
	{
		get { return unlockArenaMode; }
		set { unlockArenaMode = value; }
    }

    public int UnlockTournamentMode
    {
		get { return unlockTournamentMode; }
		set { unlockTournamentMode = value; }
    }
    


    /// <summary>
    /// Grants a one-time purchase. An ID already in the completed list returns at once, so a
    /// repeated call grants nothing; an unknown ID grants nothing but is still recorded.
    /// </summary>
    public void AddComplitedNonConsameblePurchase(string id)
	{
		if (_complitedNonConcumeblePurchases.Contains(id))
		{
			return;
		}
		// Today at midnight. Each starter pack queues 15 rewards dated from tomorrow onward, e.g.
		// the low pack adds 15 × 500 = 7500 gold over the following 15 days.
		DateTime dateRef = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		switch (id)
		{
			case "com.lornemex.gg.start.pack.low":
				MainCharacter.MaxSterngth += 5f;
				MainCharacter.MaxHealth += 5f;
				MainCharacter.MaxEndurence += 5f;
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(4, WeaponType.Blade));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.Blade));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(1, WeaponType.Axe));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.NoHuman_Right));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(0));
				CurrentGold += 3500;

				for (int i = 0; i < 15; i++)
				{
					dateRef = dateRef.AddDays(1);
					_rewardsByDates.Add(new GoldRewardByDate(500, dateRef, id));
				}
				break;
			case "com.lornemex.gg.start.pack.medium":
				MainCharacter.MaxSterngth += 10f;
				MainCharacter.MaxHealth += 10f;
				MainCharacter.MaxEndurence += 10f;
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(1, WeaponType.Blade));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.Axe));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.NoHuman_Right));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(3));
				CurrentGold += 11000;
				for (int i = 0; i < 15; i++)
				{
					dateRef = dateRef.AddDays(1);
					_rewardsByDates.Add(new GoldRewardByDate(800, dateRef, id));
				}
				break;
			case "com.gg.special.1499":
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(10, WeaponType.Blade));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(5, WeaponType.NoHuman_Right));
				CurrentGold += 15000;

				break;
			case "com.gg.special.3790":
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.Axe));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(6, WeaponType.NoHuman_Right));
				CurrentGold += 56000;
				break;
			case "com.gg.special.7490":
				AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(6));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.NoHuman_Right));
				CurrentGold += 150000;
				break;

		}
		// Reschedules the notification for any newly queued rewards, then records the ID so the
		// early return above blocks later repeats.
		InAppNotificationCheck();
		_complitedNonConcumeblePurchases.Add(id);
	}


	/// <summary>
	/// Grants the repeatable offers, with larger gold amounts than the one-time handler. There is
	/// no duplicate check, so the ID is appended to the completed list on every call.
	/// </summary>
	public void AddCompletedConsumablePurchase(string id)
	{
		switch (id)
		{
			
			case "com.gg.special.1499":
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(10, WeaponType.Blade));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(5, WeaponType.NoHuman_Right));
				CurrentGold += 26000;
				break;
			case "com.gg.special.3790":
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.Axe));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(6, WeaponType.NoHuman_Right));
				CurrentGold += 75000;
				break;
			case "com.gg.special.7490":
				AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(6));
				AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.NoHuman_Right));
				CurrentGold += 200000;
				break;

		}
		_complitedNonConcumeblePurchases.Add(id);
	}

	/// <summary>
	/// Delay is the seconds until the first queued reward plus the current hour in seconds. With
	/// that reward at tomorrow's midnight and the time now 15:00, 32400 + 54000 = 86400 seconds,
	/// one day from now. Nothing is scheduled once the queue is empty.
	/// </summary>
	private void InAppNotificationCheck()
	{
		
		if (_rewardsByDates.Count > 0)
		{
			TimeSpan t = _rewardsByDates[0].Date - DateTime.Now;
			int newDelay = (int)t.TotalSeconds + (DateTime.Now.Hour * 3600);
			NotifyController.SetNotificationStatic(NotificationType.starterPackInApp, newDelay);
		}
	}

	/// <summary>
	/// Replaces the file's contents with this instance. OnSaved is raised afterwards, also after a
	/// handled write error showed the dialog; any other exception propagates and OnSaved is
	/// skipped.
	/// </summary>
	public void Save()
	{

		IFormatter formatter = new BinaryFormatter();

		Debug.Log("[GameData] Saving game data...");
		// FileMode.Create truncates the file before writing, so a failed write leaves a broken
		// save. The stream is unbuffered, so a write error such as a full disk is thrown inside
		// the try below and not when the stream is closed.
		using (Stream stream = new FileStream(Path.Combine(Application.persistentDataPath, _saveFileName), FileMode.Create, FileAccess.Write, FileShare.Read, 1))
		{
			try
			{
				formatter.Serialize(stream, this);
			}
			catch(Exception ex)
			{
				// On a write error the in-memory data stays the shared instance; the player is told
				// that the save failed.
				if(ex is SerializationException || ex is EndOfStreamException || ex is IOException)
				{
					MessagesManager.ShowDialog(string.Empty, XLocalization.Get("errorSavingMessage"));
				}
				else
				{
					throw;
				}
			}
			
		}
		Debug.Log("[GameData] Saved game data.");
		if (OnSaved != null)
		{
			OnSaved();
		}
	}

	/// <summary>
	/// Returns the shared instance, creating it on first use. A missing file, or an empty one
	/// (which is deleted), gives a fresh GameData returned at once, so the post-load steps below
	/// only run when a file was read.
	/// </summary>
	public static GameData GetGameData()
	{
		if (_instance != null)
		{
			return _instance;
		}

		if (!File.Exists(Path.Combine(Application.persistentDataPath, _saveFileName)))
		{
			_instance = new GameData();
		}
		else
		{
			var save = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, _saveFileName));
			if(save.Length == 0)
			{
				File.Delete(Path.Combine(Application.persistentDataPath, _saveFileName));
				_instance = new GameData();
			}
		}
		if (_instance != null)
		{
			return _instance;
		}
		IFormatter formatter = new BinaryFormatter();

		Debug.Log("[GameData] Loading game data...");
		bool crashed = false;
		using (Stream stream = new FileStream(Path.Combine(Application.persistentDataPath, _saveFileName), FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			try
			{
				_instance = formatter.Deserialize(stream) as GameData;
			}
			catch(Exception ex)
			{
				if (ex is SerializationException || ex is EndOfStreamException || ex is IOException)
				{
					_instance = new GameData();
					MessagesManager.ShowDialog(string.Empty, XLocalization.Get("errorSavingMessage"));
					// crashed makes the fresh data be saved below, overwriting the unreadable
					// file.
					crashed = true;
				}
				else
				{
					throw;
				}
			}
		}
		Debug.Log("[GameData] Loaded game data.");
		// Hands the stored story and after-story values to PlayerDataManager; the after-story
		// value is the one from the file, before the PlayerPrefs conversion below may raise it.
		PlayerDataManager.SetStoryOldGameData(_instance._currentProgress);
		PlayerDataManager.SetAfterStoryOldGameData(_instance._afterStoryProgress);

		if(crashed)
		{
			_instance.Save();
		}

		// Points every object the loaded character carries back at this loaded character instance.
		foreach (CarredObject item in _instance._mainCharacter.ClosedOnHuman.AllCarringObjects)
		{
			item.CarredRPGGameObject.CarredBy = _instance._mainCharacter;
		}
		// Keeps both lists non-null for the purchase and reward methods, which call Contains, Add
		// and Count on them.
		if (_instance._complitedNonConcumeblePurchases == null)
		{
			_instance._complitedNonConcumeblePurchases = new List<string>();
		}
		if (_instance._rewardsByDates == null)
		{
			_instance._rewardsByDates = new List<GoldRewardByDate>();
		}

		// Convert from old save, where After story progress count equall to win battle count.
		if(PlayerPrefs.HasKey("afterStoryCurrentBattle") && PlayerPrefs.HasKey("afterStoryCurrentBattlesCount"))
		{
			int oldCurrentBattle = PlayerPrefs.GetInt("afterStoryCurrentBattle");
			int battlesCount = PlayerPrefs.GetInt("afterStoryCurrentBattlesCount");
			PlayerPrefs.DeleteKey("afterStoryCurrentBattle");
			PlayerPrefs.DeleteKey("afterStoryCurrentBattlesCount");
			int startAfterStoryIndex = oldCurrentBattle;
			int nextBattlesCount = battlesCount;
			// Each step beyond 20 battles lowers the count by 5 and adds the lowered count to the
			// index. With battle 3 of 30 the loop adds 25 then 20, giving 48, and stops at 20. At
			// 20 battles or fewer the index stays the old battle number. The keys are deleted
			// first, so this runs once.
			while(nextBattlesCount > 20)
			{
				nextBattlesCount -= 5;
				startAfterStoryIndex += nextBattlesCount;
			}
			if(startAfterStoryIndex > 0 && startAfterStoryIndex > _instance._afterStoryProgress)
			{
				_instance._afterStoryProgress = startAfterStoryIndex;
			}
		}
		
		// Carries a positive legacy tutorial value over once; these conversions change memory only
		// and reach the file on the next Save.
		if(PlayerPrefs.HasKey("IsTutorialStarted"))
		{
			int oldTut = PlayerPrefs.GetInt("IsTutorialStarted");
			PlayerPrefs.DeleteKey("IsTutorialStarted");

			if(oldTut > 0)
			{
				_instance._tutorialProgress = oldTut;
			}
		}

		return _instance;
	}

	/// <summary>
	/// Replaces the shared instance with fresh data and writes it to the file at once.
	/// </summary>
	public static void Clear()
	{
		_instance = new GameData();
		_instance.Save();
	}

	/// <summary>
	/// The next GetGameData call reads the file again.
	/// </summary>
	public static void Unload()
	{
		_instance = null;
	}

	/// <summary>
	/// Deletes only the file; a cached instance stays in memory, and a later Save writes it back.
	/// </summary>
	public static void RemoveSaveFile()
	{
		string filePath = Path.Combine(Application.persistentDataPath, _saveFileName);
		if(File.Exists(filePath))
		{
			File.Delete(filePath);
		}
	}
}
