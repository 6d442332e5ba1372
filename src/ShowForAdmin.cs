/*
 * Hides itself at Awake, then every 0.2 seconds shows itself only for admin accounts.
 */
using Game.Framework.Systems;
using UnityEngine;

public class ShowForAdmin : MonoBehaviour
{
	private void Awake()
	{
		gameObject.SetActive(false);
		InvokeRepeating("CheckIsAdmin", 0.1f, 0.2f);
	}

	private void CheckIsAdmin()
	{
		gameObject.SetActive(PlayerDataManager.GetCurrentAccount().IsAdmin);
	}
}
