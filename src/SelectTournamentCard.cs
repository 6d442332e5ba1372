/*
 * A single tournament card. Init stores the model and fills in the name and the player's points.
 * Update refreshes a countdown and a progress fill every frame. A click on an open tournament
 * checks every required item: if any is missing, a dialog shows it; otherwise the model becomes
 * PlayerDataManager.AvailableTournament and the primary window opens. A closed tournament shows
 * either the wait until the next one or a generic message.
 */
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using UnityEngine;
using UnityEngine.UI;

public class SelectTournamentCard : MonoBehaviour
{
	/// <summary>
	/// Must run before the first Update, since UpdateTimer reads availableTournament without a null
	/// check.
	/// </summary>
	public void Init(AvailableTournamentModel tournamentProgress)
	{
		availableTournament = tournamentProgress;
		textName.text = XLocalization.Get(availableTournament.TournamentSettingsProfile.Name);
		ratingUser.text = PlayerDataManager.GetCurrentTournamentUser(availableTournament).CountPoint+"";
	}

	private void Start()
	{
		startButton.onClick.AddListener(ClickButton);
	}

	private void ClickButton()
	{
		if (availableTournament != null){
			if (PlayerDataManager.IsTournamentAvailable(availableTournament)){
				var AllreadyHaveAllItems = true;
				// Scans every required id without stopping early; an empty list leaves the flag
				// true and lets the tournament open.
				foreach (var num in availableTournament.TournamentSettingsProfile.TournamentSettingsModel
					         .RequiredItemIds){
					if (!PlayerDataManager.IsPurchasingItem(num)){
						AllreadyHaveAllItems = false;
					}
				}
				// The dialog shows the first required item that the player does not own.
				if (!AllreadyHaveAllItems){
					var num3 = availableTournament.TournamentSettingsProfile.TournamentSettingsModel
						.RequiredItemIds.Find(id => !PlayerDataManager.IsPurchasingItem(id));
					// Needs the profile to be an EntityProfileInGame, or the as-cast below yields
					// null and GetSprite throws.
					var profile = EntityProfilesDb.GetProfile(num3);
					MessagesManager.ShowDialog(XLocalization.Get("need@item"),
						XLocalization.Get(profile.Description),
						(profile as EntityProfileInGame).GetSprite(PeldaTia.Framework.Data.Properties
							.SpriteUsageTypes.List));
					return;
				}

				// Sets the shared selection before the window opens, because
				// DisableElementByTournament reads it in Awake.
				PlayerDataManager.AvailableTournament = availableTournament;
				GladiatorMainMenu.MainMenuManager.Inst.ShowWindow(primaryWindowPrefab, null);
				return;
			}

			var num4 = PlayerDataManager.NextTournamentWillStartIn(availableTournament);
			// A positive wait, truncated by the int cast (90.7 becomes 90), is formatted. Zero or
			// negative falls back to the generic next-tournament text.
			if (num4 > 0.0){
				var text =
					PlayerDataManager.ConvertNextTournamentTimeToString((int) num4);
				MessagesManager.ShowDialog(XLocalization.Get("Tournament@notournament@head"), text, null);
				return;
			}
			else{
				MessagesManager.ShowDialog(XLocalization.Get("Tournament@notournament@head"),
					XLocalization.Get("Tournament@nextturnament"), null);
			}
		}
	}

	private void Update()
	{
		UpdateTimer();
	}

	private void UpdateTimer()
	{
		timerText.text = PlayerDataManager.ConvertToString((int) PlayerDataManager.AvailableTournamentTimeLeft(availableTournament));
		// The fill is the elapsed fraction. For example, DurationHours 2 gives 7200; with 1800
		// left, 1 - 1800/7200 = 0.75.
		sliderImage.fillAmount =
			1f - (float) PlayerDataManager.AvailableTournamentTimeLeft(availableTournament) /
			(availableTournament.DurationHours * 60 * 60);
	}

	[SerializeField] private Image backgroundImage;

	[SerializeField] private Text textName;

	[SerializeField] private Button startButton;

	[SerializeField] private Text ratingUser;

	[SerializeField] [Header("Time")] private Text timerText;

	[SerializeField] private Image sliderImage;

	[SerializeField] [Header("open window")]
	private RectTransform primaryWindowPrefab;

	private AvailableTournamentModel availableTournament;
}
