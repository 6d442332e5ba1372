/*
 * Tests the upgrade window. Each stat click adds a pending step at a price that grows with the
 * level, and any shortfall shows in the gold panel. Confirm or Cancel then settles the pending
 * steps. Each test saves its starting gold first, and the checks after Restart read the stored
 * values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GameTest
{
	private static Transform OpenUpgrades(MainMenuScene menu)
	{
		EngineHost.Click(menu.Button("UpgradeButton"));
		EngineHost.RunFrames(2);
		return menu.ActiveWindow;
	}

	[Fact]
	public void EachStepCostsGoldByLevelAndConfirmPaysAndSaves()
	{
		GameData.GetGameData().CurrentGold = 250;
		GameData.GetGameData().Save();
		var window = OpenUpgrades(Menu());
		Assert.Equal("100", window.Find("Health/Price").GetComponent<Text>().text);

		EngineHost.Click(window.Find("Health").gameObject);
		EngineHost.RunFrame();
		// The first step costs 100 and the next 200; with 250 gold, 150 remains after the first,
		// so the second shows a shortfall of 50 in the gold panel.
		Assert.Equal("200", window.Find("Health/Price").GetComponent<Text>().text);
		EngineHost.Click(window.Find("Health").gameObject);
		EngineHost.RunFrame();
		Assert.True(window.Find("GoldPanel").gameObject.activeSelf);
		Assert.Equal("50", window.Find("GoldPanel/Amount").GetComponent<Text>().text);

		EngineHost.Click(window.Find("Total/Confirm").gameObject);
		Restart();
		// Only the affordable first step was paid: 250 less 100 is 150, and health rose by one
		// step to 11.
		Assert.Equal(150, GameData.GetGameData().CurrentGold);
		Assert.Equal(11f, GameData.GetGameData().MainCharacter.MaxHealth);
	}

	[Fact]
	public void AWindowHiddenAndShownAgainStillCountsThePendingGold()
	{
		GameData.GetGameData().CurrentGold = 250;
		GameData.GetGameData().Save();
		var window = OpenUpgrades(Menu());
		EngineHost.Click(window.Find("Health").gameObject);
		EngineHost.RunFrame();

		// Toggling the window keeps the pending 100, so the second click again meets 150 and shows
		// the same 50 shortfall.
		window.gameObject.SetActive(false);
		window.gameObject.SetActive(true);
		EngineHost.RunFrame();
		EngineHost.Click(window.Find("Health").gameObject);
		EngineHost.RunFrame();

		Assert.True(window.Find("GoldPanel").gameObject.activeSelf);
		Assert.Equal("50", window.Find("GoldPanel/Amount").GetComponent<Text>().text);
	}

	[Fact]
	public void CancelPutsThePendingStepsBack()
	{
		GameData.GetGameData().CurrentGold = 1000;
		GameData.GetGameData().Save();
		var window = OpenUpgrades(Menu());

		EngineHost.Click(window.Find("Strength").gameObject);
		// A pending step shows in the character at once, and Cancel takes it back without charging
		// gold.
		Assert.Equal(11f, GameData.GetGameData().MainCharacter.MaxSterngth);
		EngineHost.Click(window.Find("Total/Cancel").gameObject);

		Assert.Equal(10f, GameData.GetGameData().MainCharacter.MaxSterngth);
		Assert.Equal(1000, GameData.GetGameData().CurrentGold);
		Assert.Equal("10", window.Find("Strength/Value").GetComponent<Text>().text);
	}

	[Fact]
	public void TheBarsCompareACandidateItemWithWhatIsWorn()
	{
		var menu = Menu();
		EngineHost.Click(menu.Button("ShopButton"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.ActiveWindow.Find("TabButton4").gameObject);
		EngineHost.RunFrame();
		var tab = menu.ActiveWindow.Find("Tab").GetChild(0);
		var delta = tab.GetComponentInChildren<MainCharacteraramsDelta>();

		EngineHost.Click(tab.GetComponentsInChildren<BtnPurchaceItem>().First(t => t.ShopItem.ItemName == "item@axe@0"));
		EngineHost.RunSeconds(1f);

		Assert.True(delta.CurrentStrength > delta.SavedStrength);
		Assert.True(delta.CurrentSpeed < delta.SavedSpeed);
		var strength = tab.Find("Description/strength");
		Assert.True(strength.Find("Current").GetComponent<Image>().fillAmount > strength.Find("Saved").GetComponent<Image>().fillAmount);
		// The value label shows the candidate's strength times ten, cut to a whole number.
		Assert.Equal(((int)(delta.CurrentStrength * 10)).ToString(), strength.Find("Value").GetComponent<Text>().text);
	}
}
