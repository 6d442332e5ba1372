/*
 * Builds the tournament selection panel on Start. It sets the header, then creates one card per
 * available tournament model under the container. Equippment-type tournaments get the
 * full-equipment prefab and all others get the regular one. The back button returns to
 * MainMenuManager's previous window.
 */
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using UnityEngine;

namespace GladiatorMainMenu
{
	public class SelectTournamentWindow : UiManager.UiManageablePanel, IBackHandler
	{
		private void Start()
		{
			Init();
		}

		private void Init()
		{
			FixHeader();
			UpdateView();
			InitCommandButtons();
		}

		private void FixHeader()
		{
			MainMenuManager.Inst.SetHeaderTitle("Tournament@button");
		}

		private void UpdateView()
		{
			// Cards are only appended and nothing here clears the container, so each call of Init
			// adds a full new set.
			foreach (AvailableTournamentModel tournamentProgress in PlayerDataManager.GetAllAvailableTournamentModels())
			{
				if (tournamentProgress.TournamentSettingsProfile.TournamentSettingsModel.TournamentType == PeldaTia.TournamentType.Equippment)
				{
					// Passing false keeps the prefab's local layout under the container instead of
					// its world position.
					var item = Instantiate(prefabSelectTournamentCardFullEquip, container, false);
					item.Init(tournamentProgress);
				}
				else
				{
					var item = Instantiate(prefabSelectTournamentCard, container, false);
					item.Init(tournamentProgress);
				}
			}
		}

		private void InitCommandButtons()
		{
		}

		public void BackButtonOnClick()
		{
			MainMenuManager.Inst.ShowPrevWindow();
		}

		/// <summary>
		/// Returns true without navigating; BackButtonOnClick is the path that actually changes
		/// windows.
		/// </summary>
		public bool Back()
		{
			return true;
		}

		[SerializeField] private RectTransform           container;

		[SerializeField] private SelectTournamentCard        prefabSelectTournamentCard;
		[SerializeField] private SelectTournamentCard        prefabSelectTournamentCardFullEquip;
	}
}
