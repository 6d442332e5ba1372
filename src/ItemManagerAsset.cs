using System;
using DZ_RPG_Engine;
using UnityEngine;

/// <summary>
/// The shop's catalogue (Resources/ItemManagerAsset). An item's index in AllItems is its id; its
/// SubType is the index of the RPG object of its type that it stands for.
/// </summary>
public class ItemManagerAsset : ScriptableObject
{
	private static ItemManagerAsset _instance;

	public Items[] AllItems = new Items[0];

	public static ItemManagerAsset Instance
	{
		get
		{
			if (_instance == null)
				_instance = Resources.Load<ItemManagerAsset>("ItemManagerAsset");
			return _instance;
		}
	}

	public Items GetItemAt(int index)
	{
		return AllItems[index];
	}

	public static RPGGameObject GenerateRpgObject(Items item)
	{
		switch (item.ItemInnerType)
		{
			case ItemType.oneHand:
				return RPGObjectsAsset.Instance.GetWeapon(item.SubType, WeaponType.OneHanded);
			case ItemType.twoHand:
				return RPGObjectsAsset.Instance.GetWeapon(item.SubType, WeaponType.TwoHanded);
			case ItemType.shield:
				return RPGObjectsAsset.Instance.GetWeapon(item.SubType, WeaponType.Shield);
			default:
				return RPGObjectsAsset.Instance.GetCloth(item.SubType);
		}
	}

	/// <summary>
	/// The player's own object for the item, or null when it is not owned.
	/// </summary>
	public static RPGGameObject GetInvetarRpgObject(Items item)
	{
		foreach (var owned in GameData.GetGameData().GetPurchasedItems())
			if (owned.ConvertToItemType() == item.ItemInnerType && owned.Appearance == item.SubType)
				return owned;
		return null;
	}

	[Serializable]
	public class Items
	{
		public string ItemName;
		public Sprite Icon;
		public ItemType ItemInnerType;
		public int SubType;
		public int Price;
		// The league (1-based) the player must have reached to buy it.
		public int RequiredRating = 1;
		// 0: bought for gold; 1 and 2: bought for the two tournament currencies.
		public int TournamentShop;
		public bool IsTutorial;
	}
}

public enum ItemType
{
	oneHand,
	twoHand,
	shield,
	armor
}

public static class ExtensionItemType
{
	public static ItemType ConvertToItemType(this RPGGameObject rpgObject)
	{
		var weapon = rpgObject as Weapon;
		if (weapon == null)
			return ItemType.armor;
		switch (weapon.Weapon_Type)
		{
			case WeaponType.OneHanded:
				return ItemType.oneHand;
			case WeaponType.TwoHanded:
				return ItemType.twoHand;
			default:
				return ItemType.shield;
		}
	}
}
