/*
 * Ownership is read from the current account's AvailableReskins each time it is needed, so
 * UpdateView must run again after a purchase before the owned mark and price change. Clicks are
 * only reported through OnSelected, and the highlight shows only once SetSelected is called.
 */
using System;
using System.Linq;
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
	/// <summary>
	/// One skin in the skin window: its colour, its price or that it is owned; a click selects it.
	/// </summary>
	public class ChangeSkinItemView : MonoBehaviour
	{
		[SerializeField] private Image icon;
		[SerializeField] private Text priceText;
		[SerializeField] private GameObject ownedMark;
		[SerializeField] private GameObject selectedMark;

		public event Action<ChangeSkinItemView> OnSelected;

		public SkinProfile SkinProfile { get; private set; }

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() => OnSelected?.Invoke(this));
		}

		public void Init(SkinProfile skinProfile)
		{
			SkinProfile = skinProfile;
			icon.sprite = skinProfile.GetSprite();
			icon.color = skinProfile.ReskinShopModel.CharacterColor;
			UpdateView();
		}

		public bool IsAvailable()
		{
			return PlayerDataManager.GetCurrentAccount().AvailableReskins.Any(r => r.Id == SkinProfile.Id);
		}

		public bool IsUnlimited()
		{
			// A skin counts as unlimited only if an owned entry has the same id and is flagged
			// Unlimited, so a skin that is not owned is never unlimited.
			return PlayerDataManager.GetCurrentAccount().AvailableReskins.Any(r => r.Id == SkinProfile.Id && r.Unlimited);
		}

		public void UpdateView()
		{
			// The owned mark and the price are driven by opposite values of the same check, so
			// exactly one of them is shown.
			ownedMark.SetActive(IsAvailable());
			priceText.gameObject.SetActive(!IsAvailable());
			priceText.text = SkinProfile.ReskinShopModel.Price.ToString();
		}

		public void SetSelected(bool selected)
		{
			selectedMark.SetActive(selected);
		}
	}
}
