/*
 * Tests of the boosters window that opens after Start in the arena. Buying attack and block for
 * gold must strengthen the fight's attack power and block. When gold is short, a booster click
 * opens the store instead and an ad grants both boosters. Leaving after a purchase asks first and
 * then refunds only the bet.
 */
using System.Linq;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using Xunit;

public class BoosterTests : BattleTest
{
	private static bool Bought(MainMenuScene menu, string booster)
	{
		// A booster counts as bought when its Completed marker is shown.
		return menu.Button(booster).transform.Find("Completed").gameObject.activeSelf;
	}

	[Fact]
	public void BoostersBoughtForGoldStrengthenTheFightsAttackAndBlock()
	{
		var menu = ArenaWindow(200);
		EngineHost.Click(menu.Button("Start"));
		EngineHost.RunFrame();
		Assert.Equal("50", menu.Button("attack").transform.Find("Price").GetComponent<UnityEngine.UI.Text>().text);

		EngineHost.Click(menu.Button("attack"));
		EngineHost.Click(menu.Button("block"));
		// The 200 gold, less the 10-gold bet and two 50-gold boosters, leaves 90.
		Assert.Equal(190 - 2 * 50, GameData.GetGameData().CurrentGold);
		Assert.True(Bought(menu, "attack"));
		Assert.False(menu.Button("ForAds").gameObject.activeSelf);

		EngineHost.Click(menu.Button("GoToFight"));
		EngineHost.RunSeconds(1.5f);
		var player = TPCStaticActionListner.TPCHuman;
		// Takes the strongest active block, armour power times multiplier. It must equal 0.5 ×
		// 1.5.
		var armour = player.ActiveInteractions.OfType<BlockInteraction>().Select(b => b.ClothArmor.BlockPower * b.Multiplier).Max();
		Assert.Equal(0.5f * 1.5f, armour, 3);
		AttackInteraction attack = null;
		// Only the first attack interaction added after the click is kept.
		player.OnAddActiveInteraction += i => attack = attack ?? i as AttackInteraction;
		EngineHost.Click(Arena.AttackButton);
		Assert.Equal(1.2f, attack.PowerMultiplier, 3);
	}

	[Fact]
	public void WithoutGoldABoosterOpensTheStoreAndAnAdGivesBoth()
	{
		var menu = ArenaWindow(10);
		EngineHost.Click(menu.Button("Start"));
		EngineHost.RunFrame();

		EngineHost.Click(menu.Button("attack"));
		Assert.NotNull(GameObject.Find("InAppStoreWindow(Clone)"));
		// The 10 gold goes on the bet, so the whole 50-gold price is missing.
		Assert.Equal(50, InAppsManager.difficitGold);
		Assert.False(Bought(menu, "attack"));

		EngineHost.Click(menu.Button("ForAds"));
		EngineHost.RunFrame();
		Assert.True(Bought(menu, "attack"));
		Assert.True(Bought(menu, "block"));
	}

	[Fact]
	public void LeavingAfterBuyingAsksFirstThenRefundsTheBet()
	{
		var menu = ArenaWindow(100);
		EngineHost.Click(menu.Button("Start"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("attack"));
		// 100 − 10 bet − 50 for attack = 40.
		Assert.Equal(40, GameData.GetGameData().CurrentGold);

		// The first Back only shows ClosePanel and refunds nothing. The second returns the 10-gold
		// bet, giving 50, but not the booster's price.
		EngineHost.Click(menu.BackButton);
		EngineHost.RunFrame();
		Assert.True(menu.ActiveWindow.Find("ClosePanel").gameObject.activeSelf);
		Assert.Equal(40, GameData.GetGameData().CurrentGold);

		EngineHost.Click(menu.BackButton);
		EngineHost.RunFrame();
		Assert.Equal(50, GameData.GetGameData().CurrentGold);
		Assert.Equal("DeathmatchWindow(Clone)", menu.ActiveWindow.name);
	}
}
