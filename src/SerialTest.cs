/*
 * Drops the cached GameData when destroyed, so the next access reloads it from the save file.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SerialTest : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}



	private void OnDestroy()
	{
		GameData.Unload();
	}

	private void Save()
	{
		GameData.GetGameData().Save();
	}
}
