using System.Linq;
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class InAppStoreTests : GameTest
{
	private static GameObject Product(MainMenuScene menu, string id)
	{
		return menu.ActiveWindow.Find(id).gameObject;
	}

	[Fact]
	public void TheStoreOpensAndClosesWithItsEventsAndAnUnpaidPurchaseGivesNothing()
	{
		var events = "";
		InAppsManager.OnStartManager += () => events += "open ";
		InAppsManager.OnEndManager += () => events += "close";
		var menu = Menu();
		EngineHost.Click(menu.Button("GoldButton"));
		EngineHost.RunFrame();
		Assert.NotNull(InAppsManager.Instance);

		EngineHost.Click(Product(menu, MainMenuScene.GoldPacks[0]));
		EngineHost.RunFrames(2);
		Assert.Equal(0, GameData.GetGameData().CurrentGold);

		EngineHost.Click(Product(menu, "Close"));
		EngineHost.RunFrame();
		Assert.Null(InAppsManager.Instance);
		Assert.Equal("Gladiator", menu.Title.text);
		Assert.Equal("open close", events);
	}

	[Fact]
	public void APaidPurchaseIsGrantedThroughTheSave()
	{
		var gained = -1;
		InAppsManager.OnEndPurchase += gold => gained = gold;
		var menu = Menu();
		EngineHost.Click(menu.Button("GoldButton"));
		EngineHost.RunFrame();

		PurchasingStandIn.Approve(MainMenuScene.GoldPacks[1]);
		EngineHost.Click(Product(menu, MainMenuScene.GoldPacks[1]));
		EngineHost.RunFrames(2);
		Assert.Equal(5000, gained);
		PurchasingStandIn.Approve(MainMenuScene.StarterPacks[0]);
		EngineHost.Click(Product(menu, MainMenuScene.StarterPacks[0]));
		EngineHost.RunFrames(2);

		Assert.Equal(3500, gained);
		Assert.False(Product(menu, MainMenuScene.StarterPacks[0]).activeSelf);
		Restart();
		Assert.Equal(8500, GameData.GetGameData().CurrentGold);
		Assert.Equal(15f, GameData.GetGameData().MainCharacter.MaxSterngth);
		Assert.Contains(MainMenuScene.StarterPacks[0], GameData.GetGameData().ComplitedNonConcumeblePurchases);
	}

	[Fact]
	public void TheFirstOpenOfferShowsOnlyToPlayersWhoBoughtNothing()
	{
		var menu = MainMenuScene.Build();
		EngineHost.RunFrame();
		Assert.Equal("Special offers", menu.Title.text);
		Assert.True(menu.ActiveWindow.Find("StarterPackLow").gameObject.activeSelf);
		Assert.False(menu.ActiveWindow.Find("ChampionOfRome").gameObject.activeSelf);

		GameData.GetGameData().AddCompletedConsumablePurchase(MainMenuScene.GoldPacks[0]);
		GameData.GetGameData().Save();
		Restart();
		menu = MainMenuScene.Build();
		EngineHost.RunFrame();
		Assert.Equal("Gladiator", menu.Title.text);
	}

	[Fact]
	public void SpecialPacksAreOfferedOnLeavingTheShopAndByTheButtonToPlayersWhoBoughtNone()
	{
		PlayerDataManager.GetCurrentAccount().StoryProgress = 5;
		var menu = Menu();
		EngineHost.Click(menu.Button("ShopButton"));
		EngineHost.RunFrame();
		Assert.True(menu.SpecPackButton.activeSelf);
		Assert.False(menu.GameProgress.activeSelf);

		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		Assert.Equal("Special offers", menu.Title.text);
		Assert.Single(new[] { "ChampionOfNeapol", "ChampionOfRome", "GreatGladiatorOfEmperor" }.Where(p => menu.ActiveWindow.Find(p).gameObject.activeSelf));
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();

		EngineHost.Click(menu.SpecPackButton);
		EngineHost.RunFrame();
		Assert.Equal("SpecialInAppsWindow(Clone)", InAppsManager.Instance.name);

		GameData.GetGameData().AddComplitedNonConsameblePurchase(MainMenuScene.SpecialPacks[0]);
		InAppsManager.Instance.Close();
		EngineHost.RunFrame();
		Assert.False(menu.SpecPackButton.activeSelf);
	}

	[Fact]
	public void TheStoreButtonFlashesOnceANewLeagueIsReachedAndTheNextChestIsShown()
	{
		var menu = Menu();
		var flasher = menu.Button("ShopButton").GetComponent<ButtonFlasher>();
		Assert.False(flasher.Flashing);
		Assert.Equal("Win 3 more fights to get the chest", menu.ActiveWindow.Find("NextBox/FightsLeft").GetComponent<UnityEngine.UI.Text>().text);

		GameData.GetGameData().TutorialProgress = 1;
		GameData.GetGameData().Save();
		PlayerDataManager.GetCurrentAccount().StoryProgress = 8;
		PlayerDataManager.SaveProgress();
		Restart();
		menu = Menu();
		flasher = menu.Button("ShopButton").GetComponent<ButtonFlasher>();

		Assert.True(flasher.Flashing);
		Assert.Equal("Win 4 more fights to get the chest", menu.ActiveWindow.Find("NextBox/FightsLeft").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("box_1", menu.ActiveWindow.Find("NextBox/Box").GetComponent<UnityEngine.UI.Image>().sprite.name);
		EngineHost.Click(menu.Button("NextBox"));
		Assert.Equal(new[] { "1000", "10", "4" }, menu.ActiveWindow.Find("NextBox/BoxInfo/Rewards").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
	}
}
