/*
 * Hides this GameObject on Awake when the current available tournament's type appears in the
 * inspector list; an empty list never hides it.
 */
using System.Collections.Generic;
using Game.Framework.Systems;
using PeldaTia;
using UnityEngine;

public class DisableElementByTournament : MonoBehaviour
{
	[SerializeField] private List<TournamentType> disableTournamentType = new List<TournamentType>();

	private void Awake(){
		var currenT = PlayerDataManager.AvailableTournament.TournamentSettingsProfile
			.TournamentSettingsModel.TournamentType;
		// The tournament type is read once here, so a later change of tournament does not
		// reactivate or hide the object.
		if (disableTournamentType.Contains(currenT))
			gameObject.SetActive(false);
	}
}
