/*
 * Drives the quest window through the main menu and the fight helpers of BattleTest, then reads
 * each quest's progress from QuestSystem.QuestSystem.Instance by its key, such as "spend", "kills"
 * or "block". Shop, upgrade and gold-pack clicks raise the economy quests, while won, blocked and
 * revived fights raise the battle quests. Restart then checks that claimed rewards, progress and
 * the flashing state of the quests button survive a new start.
 */
using System.Linq;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class QuestTests : BattleTest
{
	/// <summary>
	/// Opens the quests window and returns its "List" container, whose children are the quest rows
	/// in display order.
	/// </summary>
	private static Transform OpenQuests(MainMenuScene menu)
	{
		EngineHost.Click(menu.Button("QuestsButton"));
		EngineHost.RunFrame();
		return menu.ActiveWindow.Find("List");
	}

	private static string Text(Transform button, string name)
	{
		return button.Find(name).GetComponent<Text>().text;
	}

	/// <summary>
	/// Returns the raw stored amount of the regular quest with this key, such as gold or kills, not
	/// a fraction of its goal.
	/// </summary>
	private static float Progress(string quest)
	{
		return QuestSystem.QuestSystem.Instance.GetRegularQuest(quest).Progress;
	}

	/// <summary>
	/// The asserts show the quests button flashing while some quest can be claimed and stopping
	/// once none is left.
	/// </summary>
	private static bool Flashing(MainMenuScene menu)
	{
		return menu.ActiveWindow.Find("QuestsButton").GetComponent<ButtonFlasher>().Flashing;
	}

	/// <summary>
	/// Claimable rows are listed first, so clicking the top row's Claim takes a reward that is
	/// ready.
	/// </summary>
	private static void ClaimFirst(Transform list)
	{
		EngineHost.Click(list.GetChild(0).Find("Claim").gameObject);
		EngineHost.RunFrame();
	}

	[Fact]
	public void TheListShowsEachQuestsStepAndRewardClaimableFirstAndAClaimPaysSavesAndUnlocksTheNext()
	{
		GameData.GetGameData().CurrentGold = 50;
		var menu = Menu();
		Assert.True(Flashing(menu));
		var list = OpenQuests(menu);
		// Fourteen rows before the claim; claiming the shield quest unlocks four more, giving the
		// eighteen checked after it.
		Assert.Equal(14, list.childCount);
		var shield = list.GetChild(0);
		Assert.Equal("Take your first shield", Text(shield, "Title"));
		Assert.Equal("1/1", Text(shield, "Progress"));
		Assert.Equal("Round Shield", Text(shield, "Reward/Amount"));
		Assert.Equal("Finish 1 fights.", Text(list.GetChild(1), "Description"));
		Assert.Equal("100", Text(list.GetChild(1), "Reward/Amount"));
		// The unfinished fight quest shows its step and reward but offers no Claim button.
		Assert.False(list.GetChild(1).Find("Claim").gameObject.activeSelf);

		ClaimFirst(list);
		Assert.Equal(18, list.childCount);
		Assert.True(list.GetChild(0).Find("Done").gameObject.activeSelf);
		Assert.False(list.GetChild(0).Find("Claim").gameObject.activeSelf);

		Restart();
		// The claim paid 100 gold on top of the 50 set above, 50 + 100 = 150, and gave the shield;
		// the restart proves both were saved.
		Assert.Equal(150, GameData.GetGameData().CurrentGold);
		Assert.Contains(GameData.GetGameData().GetPurchasedItems(), i => i is DZ_RPG_Engine.Weapon w && w.Weapon_Type == DZ_RPG_Engine.WeaponType.Shield && w.Appearance == 1);
		menu = Menu();
		Assert.False(Flashing(menu));
		Assert.Equal(18, OpenQuests(menu).childCount);
	}

	[Fact]
	public void GoldSpentGoldBoughtItemsOwnedAndStatsRaisedAdvanceTheirQuests()
	{
		GameData.GetGameData().CurrentGold = 5000;
		var menu = Menu();
		ClaimFirst(OpenQuests(menu));
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		// With the only ready quest claimed, nothing flashes until the gold pack below completes a
		// new one.
		Assert.False(Flashing(menu));
		EngineHost.Click(menu.Button("GoldButton"));
		EngineHost.RunFrame();
		// The purchase is approved before the pack is clicked, and two frames pass so it completes
		// before the menu is used again.
		PurchasingStandIn.Approve(MainMenuScene.GoldPacks[0]);
		EngineHost.Click(menu.ActiveWindow.Find(MainMenuScene.GoldPacks[0]).gameObject);
		EngineHost.RunFrames(2);
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		Assert.True(Flashing(menu));
		EngineHost.Click(menu.Button("UpgradeButton"));
		EngineHost.RunFrames(2);
		// Each stat is raised twice, and Confirm then commits all six raises together.
		foreach (var stat in new[] { "Health", "Strength", "Endurance", "Health", "Strength", "Endurance" })
			EngineHost.Click(menu.ActiveWindow.Find(stat).gameObject);
		EngineHost.Click(menu.ActiveWindow.Find("Total/Confirm").gameObject);
		Assert.Equal(12f, Progress("stats"));
		Assert.Equal(900f, Progress("spend"));
		Assert.Equal(1000f, Progress("inapp"));

		// Grants every catalogue item not yet owned except "item@blade@1", so buying that blade in
		// the shop is the step that completes the collection; "buyall" staying 0 here shows direct
		// grants do not count.
		foreach (var item in ItemManagerAsset.Instance.AllItems.Where(i => i.ItemName != "item@blade@1" && ItemManagerAsset.GetInvetarRpgObject(i) == null))
			GameData.GetGameData().AddPurchasedItem(ItemManagerAsset.GenerateRpgObject(item));
		GameData.GetGameData().Save();
		Assert.Equal(0f, Progress("buyall"));
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("ShopButton"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.ActiveWindow.Find("TabButton4").gameObject);
		EngineHost.RunFrame();
		var tab = menu.ActiveWindow.Find("Tab").GetChild(0);
		EngineHost.Click(tab.Find("Items").GetComponentsInChildren<BtnPurchaceItem>().First(t => t.ShopItem.ItemName == "item@blade@1"));
		EngineHost.RunFrame();
		EngineHost.Click(tab.Find("Description/Buy").gameObject);
		EngineHost.RunFrame();
		Assert.Equal(1f, Progress("buyall"));
		// The blade costs 300 gold (1000 − 700 in ShopTests), so "spend" goes from 900 to 1200.
		Assert.Equal(1200f, Progress("spend"));


		Restart();
		var list = OpenQuests(Menu());
		// Claimable rows come first but their order among themselves is not fixed, so the four
		// titles are sorted before comparing; the fifth row must not be claimable.
		var claimable = Enumerable.Range(0, 4).Select(i => Text(list.GetChild(i), "Title")).ToList();
		Assert.Equal(new[] { "Big spender", "Collector", "Treasury", "Well rounded" }, claimable.OrderBy(t => t));
		Assert.True(list.GetChild(3).Find("Claim").gameObject.activeSelf);
		Assert.False(list.GetChild(4).Find("Claim").gameObject.activeSelf);
	}

	[Fact]
	public void AWonTeamStoryFightCountsTheFightKillsDamageAlliesAndTheGamesEnd()
	{
		PlayerStats(1000, 1000);
		// Strong stats in story fight 29 make a won team fight with allies that ends the game;
		// each single-step quest reaches 1 and "kills" reaches 2.
		StoryFight(29);

		Assert.True(Fight());
		Assert.True(Result.IsPlayerAlive);
		foreach (var quest in new[] { "battles", "story", "killall", "allies", "game" })
			Assert.Equal(1f, Progress(quest));
		Assert.Equal(2f, Progress("kills"));
		Assert.True(Progress("damage") > 0);
		Assert.Equal(0f, Progress("arena"));
		Assert.Equal(0f, Progress("block"));

		Restart();
		Menu();
		// The kill count is read again after a restart to prove it was saved.
		Assert.Equal(2f, Progress("kills"));
	}

	[Fact]
	public void DamageTheGuardTakesCountsAsBlocked()
	{
		// One health point means any hit that gets past the guard would end the fight, so a block
		// with no damage shows the guard took every hit.
		PlayerStats(1, 1000);
		StoryFight(0);
		EngineHost.Press(Arena.BlockButton.gameObject);

		// The player keeps turning to face the nearest enemy, guard up.
		EngineHost.RunUntil(() =>
		{
			var player = TPCStaticActionListner.TPCHuman;
			var enemy = InteractiveObject.GetAll().OfType<Human>().Where(h => player.IsHostile(h) && !h.Lying)
				.OrderBy(h => Vector3.Distance(h.ObjTransform.position, player.ObjTransform.position)).FirstOrDefault();
			if (enemy == null)
				return false;
			// Flattening the vector keeps steering in the horizontal plane, so a height difference
			// cannot inflate the angle.
			var to = enemy.ObjTransform.position - player.ObjTransform.position;
			to.y = 0;
			// Signed angle over 45, clamped: a target 22.5 degrees to the right (positive cross y)
			// gives an axis of 0.5, and anything past 45 degrees steers fully.
			EngineHost.SetAxis("Horizontal", Mathf.Clamp(Vector3.Angle(player.ObjTransform.forward, to) * Mathf.Sign(Vector3.Cross(player.ObjTransform.forward, to).y) / 45f, -1f, 1f));
			return Progress("block") > 0;
		}, 1800, 1f / 30f);

		// RunUntil stops once "block" grows, or after 1800 steps of 1/30 s, that is sixty seconds.
		Assert.True(Progress("block") > 0);
		Assert.Equal(0f, Progress("damage"));
	}

	[Fact]
	public void ARevivalCounts()
	{
		GameData.GetGameData().CurrentGold = 500;
		// These stats make the player fall within the 30 s fight, so the revive dialog appears.
		PlayerStats(1, 0.5f);
		StoryFight(0);
		Fight(30);

		EngineHost.Click(Dialog("ForGold"));
		EngineHost.RunFrames(2);

		Assert.Equal(1f, Progress("revive"));
		// A single revive leaves "revive7" at zero.
		Assert.Equal(0f, Progress("revive7"));
	}

	[Fact]
	public void GloryWonInTheArenaCounts()
	{
		PlayerStats(60, 100);
		StartArenaFight();

		Assert.True(Fight());

		// One won arena fight with these stats adds 10 to "glory".
		Assert.Equal(10f, Progress("glory"));
	}
}
