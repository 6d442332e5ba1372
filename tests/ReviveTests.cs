/*
 * Makes the player fall in a story fight and checks the three choices of the revive dialog: paying
 * gold, watching an ad, or refusing.
 */
using BattleGenerator;
using TPC_Controller;
using UnityEngine;
using Xunit;

public class ReviveTests : BattleTest
{
	// A story fight in which the player falls at once.
	private void Fall()
	{
		PlayerStats(1, 0.5f);
		StoryFight(0);
		Fight(30);
	}

	[Fact]
	public void AReviveForGoldStandsThePlayerUpAndDoublesItsCost()
	{
		GameData.GetGameData().CurrentGold = 500;
		Fall();
		var forGold = Dialog("ForGold");
		// The first revive costs 50, so 500 − 50 = 450 is left and the price doubles to 100 for
		// the next one.
		Assert.Equal("50", forGold.transform.parent.Find("GoldCost").GetComponent<UnityEngine.UI.Text>().text);

		EngineHost.Click(forGold);
		EngineHost.RunFrames(2);

		Assert.Equal(450, GameData.GetGameData().CurrentGold);
		Assert.Equal(100, ReviveCharacterDialog.GoldCost);
		Assert.False(TPCStaticActionListner.TPCHuman.Lying);
		Assert.Null(Object.FindObjectOfType<ReviveCharacterDialog>());
		// A revive closes the dialog and leaves no fight result, so the fight goes on.
		Assert.Null(Result);
	}

	[Fact]
	public void AnAdRevivesOnceAndIsNotOfferedAgain()
	{
		Fall();
		EngineHost.Click(Dialog("ForAd"));
		EngineHost.RunFrames(2);
		Assert.False(TPCStaticActionListner.TPCHuman.Lying);

		// Six seconds pass before the second fall, and the ad choice is then hidden.
		EngineHost.RunSeconds(6f);
		Fight(30);
		Assert.False(Dialog("ForAd").gameObject.activeSelf);
	}

	[Fact]
	public void RefusingTheReviveLosesTheFight()
	{
		Fall();
		EngineHost.Click(Dialog("Refuse"));

		Assert.False(Result.IsPlayerAlive);
		Assert.NotNull(Panel("DeadPanel"));
		// Story progress stays at 0, so the lost fight does not advance the story.
		Assert.Equal(0, Game.Framework.Systems.PlayerDataManager.GetCurrentProgressStory());
	}
}
