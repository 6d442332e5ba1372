/*
 * Drives the shop window by tab number and item tile. Tests cover which items each tab lists and
 * in what order, previewing, buying with gold or tournament currency, the shortfall path into
 * InAppsManager, and equipping or reskinning owned items. Purchases and equips are read back from
 * GameData, often after Restart to prove they were saved.
 */
using System.Linq;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using PeldaTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Opens the shop, then the numbered tab, and returns the tab content that holds "Items" and
	/// "Description".
	/// </summary>
	private static Transform OpenTab(MainMenuScene menu, int tab)
	{
		EngineHost.Click(menu.Button("ShopButton"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.ActiveWindow.Find("TabButton" + tab).gameObject);
		EngineHost.RunFrame();
		return menu.ActiveWindow.Find("Tab").GetChild(0);
	}

	private static BtnPurchaceItem[] Tiles(Transform tab)
	{
		return tab.Find("Items").GetComponentsInChildren<BtnPurchaceItem>();
	}

	private static BtnPurchaceItem Tile(Transform tab, string itemName)
	{
		// First throws when no tile has that item name.
		return Tiles(tab).First(t => t.ShopItem.ItemName == itemName);
	}

	private static Weapon InHand()
	{
		// The weapon in the main character's right hand; the cast and First both throw if none is
		// there.
		return (Weapon)GameData.GetGameData().MainCharacter.ClosedOnHuman.AllCarringObjects.First(c => c.UsedClosingType == CarringType.RightHand).CarredRPGGameObject;
	}

	[Fact]
	public void ATabListsTheItemsNotOwnedByLeagueAndPriceAndBlocksHigherLeagues()
	{
		var tab = OpenTab(Menu(), 4);

		var items = Tiles(tab).Select(t => t.ShopItem).ToList();
		// Tab 4 shows 16 items without blade 3, tournament items or shields, sorted by
		// RequiredRating and then Price; blade 10 is above the league and blocked.
		Assert.Equal(16, items.Count);
		Assert.DoesNotContain(items, i => i.ItemName == "item@blade@3" || i.TournamentShop != 0 || i.ItemInnerType == ItemType.shield);
		Assert.Equal(items.OrderBy(i => i.RequiredRating).ThenBy(i => i.Price), items);
		Assert.True(Tile(tab, "item@blade@10").Blocked);
		Assert.False(Tile(tab, "item@blade@1").Blocked);
	}

	[Fact]
	public void ATileSelectsTheItemAndPreviewsItOnTheCharacter()
	{
		var menu = Menu();
		var tab = OpenTab(menu, 4);

		EngineHost.Click(Tile(tab, "item@axe@0"));
		EngineHost.RunFrame();

		Assert.Equal("500", tab.Find("Description/BuyGold/Price").GetComponent<Text>().text);
		var carried = GameData.GetGameData().MainCharacter.ClosedOnHuman.AllCarringObjects;
		Assert.Contains(carried, c => c.CarredRPGGameObject is Weapon w && w.Weapon_Type == WeaponType.Axe && w.Appearance == 0);
		Assert.Equal(menu.MenuCamera.CurrentView.name, "twoHandWeaponView");
		// Selecting only previews the item: after a restart the axe is no longer carried.
		Restart();
		Assert.DoesNotContain(GameData.GetGameData().MainCharacter.ClosedOnHuman.AllCarringObjects, c => c.CarredRPGGameObject is Weapon w && w.Weapon_Type == WeaponType.Axe);
	}

	[Fact]
	public void BuyingTakesTheGoldOwnsEquipsAndSavesTheItem()
	{
		GameData.GetGameData().CurrentGold = 1000;
		// The saved gold must survive the restart: 1000 − 300 for blade 1 leaves 700.
		GameData.GetGameData().Save();
		var tab = OpenTab(Menu(), 4);
		EngineHost.Click(Tile(tab, "item@blade@1"));
		EngineHost.RunFrame();

		EngineHost.Click(tab.Find("Description/Buy").gameObject);
		EngineHost.RunFrame();

		Restart();
		Assert.Equal(700, GameData.GetGameData().CurrentGold);
		Assert.Contains(GameData.GetGameData().GetPurchasedItems(), i => i is Weapon w && w.Weapon_Type == WeaponType.Blade && w.Appearance == 1);
		// Buying also equips the blade, so the right hand holds appearance 1.
		Assert.Equal(1, InHand().Appearance);
	}

	[Fact]
	public void TheTournamentShopTakesItsOwnCurrency()
	{
		PlayerDataManager.GetCurrentAccount().AddAmountCurrency(Currency.SilverFight, 1000);
		var tab = OpenTab(Menu(), 3);
		EngineHost.Click(Tile(tab, "item@blade@9"));
		EngineHost.RunFrame();

		// No frame runs after Buy, so the payment of 1000 − 900 = 100 and the equip happen in the
		// click itself.
		EngineHost.Click(tab.Find("Description/Buy").gameObject);

		Assert.Equal(100, PlayerDataManager.GetCurrentAccount().GetAmountCurrency(Currency.SilverFight));
		Assert.Equal(9, InHand().Appearance);
	}

	[Fact]
	public void TooLittleGoldOpensTheStoreWithTheShortfall()
	{
		GameData.GetGameData().CurrentGold = 100;
		GameData.GetGameData().Save();
		var tab = OpenTab(Menu(), 4);
		EngineHost.Click(Tile(tab, "item@blade@2"));
		EngineHost.RunFrame();
		// Buy is hidden when gold is short, and BuyGold opens the gold store showing 500 as the
		// deficit.
		Assert.False(tab.Find("Description/Buy").gameObject.activeSelf);

		EngineHost.Click(tab.Find("Description/BuyGold").gameObject);
		EngineHost.RunFrame();

		Assert.NotNull(InAppsManager.Instance);
		Assert.Equal("500", InAppsManager.Instance.transform.Find("Deficit").GetComponent<Text>().text);
	}

	[Fact]
	public void AnOwnedItemIsEquippedAndSavedAndArmourOpensItsSkins()
	{
		GameData.GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(6, WeaponType.Blade));
		GameData.GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(2));
		GameData.GetGameData().Save();
		var menu = Menu();
		var tab = OpenTab(menu, 2);
		// With blade 6 and armour 2 added, tab 2 lists three tiles.
		Assert.Equal(3, Tiles(tab).Length);

		EngineHost.Click(Tile(tab, "item@blade@6"));
		EngineHost.RunFrame();
		EngineHost.Click(tab.Find("Description/Equip").gameObject);
		// The restart follows the Equip click without a frame, so the equip is saved at once.
		Restart();
		Assert.Equal(6, InHand().Appearance);

		menu = Menu();
		tab = OpenTab(menu, 2);
		EngineHost.Click(Tile(tab, "item@armor@2"));
		EngineHost.RunFrame();
		EngineHost.Click(tab.Find("Description/Reskin").gameObject);
		EngineHost.RunFrame();
		Assert.Equal("Armour colours", menu.Title.text);
		// Reskin opens the armour colour window with three skins.
		Assert.Equal(3, menu.ActiveWindow.Find("Skins").childCount);
	}
}
