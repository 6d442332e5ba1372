/*
 * Opens the skin window with 2000 gold, previews a paid skin on the main character's body
 * renderer, buys it, and checks after a restart that the gold, the chosen colour and the unlocked
 * skin were saved.
 */
using AdapterRPGtoTPC;
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests : GameTest
{
	[Fact]
	public void FreeSkinsAreGivenAndABoughtSkinIsPreviewedPaidAppliedAndSaved()
	{
		GameData.GetGameData().CurrentGold = 2000;
		GameData.GetGameData().Save();
		var menu = Menu();
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("SkinButton"));
		EngineHost.RunFrame();
		var window = menu.ActiveWindow;
		// At first only the free skin 7000 is available.
		Assert.Equal(7000, Assert.Single(PlayerDataManager.GetCurrentAccount().AvailableReskins).Id);

		// Clicking the second skin previews its colour on the body at once, before any purchase.
		EngineHost.Click(window.Find("Skins").GetChild(1).gameObject);
		var body = RPGGOTransformsManager.GetTransform(GameData.GetGameData().MainCharacter).Find("body").GetComponent<Renderer>();
		var tanned = new Color(0.85f, 0.65f, 0.5f);
		Assert.Equal(tanned, body.material.GetColor("_Color"));
		Assert.Equal("1500", window.Find("Cost/CostText").GetComponent<Text>().text);

		EngineHost.Click(window.Find("Buy").gameObject);

		Restart();
		// 2000 − 1500 = 500 left, and skin 7001 is owned without a limit.
		Assert.Equal(500, GameData.GetGameData().CurrentGold);
		Assert.Equal(tanned, PlayerDataManager.GetReskinCharacter().CharacterColor);
		Assert.Contains(PlayerDataManager.GetCurrentAccount().AvailableReskins, r => r.Id == 7001 && r.Unlimited);
	}
}
