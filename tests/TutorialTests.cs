/*
 * Plays the tutorial fights and the menu tutorial through the engine host. TutorialTests reads the
 * tutorial's current message each frame, and Play turns it into input, so a fight advances only as
 * its steps expect; asserts are made at the message that opens each step. MenuTutorialTests covers
 * the menu tutorial's steps, its resume after a restart and the message panel's timing.
 * OlderTutorialStepTests builds single tutorial steps on minimal objects to check each one alone.
 */
using System.Linq;
using BattleGenerator;
using Comics;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using NorvoLor;
using PeldaTia;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller.UI;
using UiManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : BattleTest
{
	/// <summary>
	/// Holds the message whose input Play keeps sending; once it starts with "Now" it is never
	/// replaced, so the rest of the fight is driven by Arena.Steer.
	/// </summary>
	private string _mode = "";
	/// <summary>
	/// Unscaled seconds the attack button has been held during the "Hold the attack" step.
	/// </summary>
	private float _held;

	private static Transform Canvas
	{
		// The canvas holding the fight's controls is the parent of the game-end panel; the first
		// test checks that it is disabled while the comic plays.
		get { return Arena.GameEnd.transform.parent; }
	}

	private static string Message
	{
		get { return MainMenuScene.FindIn<Text>(Object.FindObjectOfType<TutorialUi>(), "Message").text; }
	}

	private static Human Opponent
	{
		get { return InteractiveObject.GetAll().OfType<Human>().First(h => h != TPCStaticActionListner.TPCHuman); }
	}

	// Turns the player to the opponent and walks up to the distance given.
	private static void Approach(float distance)
	{
		var player = TPCStaticActionListner.TPCHuman.ObjTransform;
		// Height is zeroed, so both the angle and the distance are measured on the ground plane.
		var to = Opponent.ObjTransform.position - player.position;
		to.y = 0;
		// The signed angle is positive when the opponent lies to the player's right, since the
		// cross product of forward and that direction then points up. A 90 degree turn gives a
		// full Horizontal of 1, and 22.5 degrees gives 0.5.
		var angle = Vector3.Angle(player.forward, to) * Mathf.Sign(Vector3.Cross(player.forward, to).y);
		EngineHost.SetAxis("Horizontal", Mathf.Clamp(angle / 45f, -1f, 1f));
		// Walks forward only while farther away than distance, so Approach(100f) in practice just
		// turns to face the opponent.
		EngineHost.SetAxis("Vertical", to.magnitude > distance ? 1f : 0f);
	}

	// Does what the tutorial's message asks, frame by frame, until the message given shows or the
	// battle ends; the fight's last step shows tips of its own, so it is played to the end.
	private void Play(string untilMessage = null)
	{
		EngineHost.RunUntil(() =>
		{
			// This check comes before any input, so the step that shows untilMessage gets no input
			// from Play.
			if (untilMessage != null && Message.StartsWith(untilMessage))
				return true;
			if (!_mode.StartsWith("Now"))
				_mode = Message;
			if (_mode.StartsWith("Push"))
				EngineHost.SetAxis("Vertical", 1f);
			else if (_mode.StartsWith("Walk") || _mode.StartsWith("Your"))
				Approach(2f);
			else if (_mode.StartsWith("Endurance"))
				EngineHost.PressMouse(0, Vector3.zero);
			else if (_mode.StartsWith("Hold the block"))
			{
				EngineHost.Press(Arena.BlockButton.gameObject);
				Approach(100f);
			}
			else if (_mode.StartsWith("Kick"))
			{
				EngineHost.Release(Arena.BlockButton.gameObject);
				Approach(1f);
				EngineHost.Click(Arena.KickButton);
			}
			else if (_mode.StartsWith("Swipe"))
				EngineHost.SetAxis("Horizontal", 1f);
			else if (_mode.StartsWith("Hold the attack"))
			{
				// The press is sent once and released after more than 0.4 s, so the input is a
				// hold rather than a tap; unscaled time keeps that length under the slowed
				// timeScale.
				if (_held == 0)
					EngineHost.Press(Arena.AttackButton.gameObject);
				_held += Time.unscaledDeltaTime;
				if (_held > 0.4f)
					EngineHost.Release(Arena.AttackButton.gameObject);
			}
			else
				Arena.Steer();
			return Result != null;
		}, 30 * 120);
	}

	[Fact]
	public void TheFirstTutorialFightShowsTheComicThenTeachesAndEndsInATutorialWinThatLeadsToTheNextOne()
	{
		EngineHost.Click(Menu().Button("FightButton"));
		EngineHost.RunFrames(2);

		Assert.Equal(9000, Arena.Tutorial.TutorialProfile.Id);
		Assert.NotNull(Opponent.GetComponent<TutorialAi>());
		Assert.False(Opponent.GetComponent<AdapterRPGtoTPC.AICharacterAdapter>().enabled);
		var comics = Object.FindObjectOfType<ComicsController>().transform;
		var camera = Arena.Root.GetComponentInChildren<Camera>();
		Assert.False(camera.enabled);
		Assert.False(Canvas.GetComponent<Canvas>().enabled);
		Assert.True(comics.GetComponent<Canvas>().enabled);
		EngineHost.Click(comics.Find("Next"));
		Assert.False(comics.Find("Frame0").gameObject.activeSelf);
		Assert.True(comics.Find("Frame1").gameObject.activeSelf);
		Assert.False(comics.Find("Skip").gameObject.activeSelf);
		EngineHost.RunSeconds(2f);
		EngineHost.Click(comics.Find("Skip"));
		EngineHost.RunFrame();

		Assert.True(camera.enabled);
		Assert.True(Canvas.GetComponent<Canvas>().enabled);
		Assert.Equal("Push the joystick to walk and turn.", Message);
		Assert.NotNull(Arena.MoveJoystick.GetComponentInChildren<JoystickSwipeHint>());
		Assert.True(Arena.MoveJoystick.transform.Find("Glow").gameObject.activeSelf);
		Assert.True(Object.FindObjectOfType<BtnBlockOnDown>().disableBlock);
		Assert.True(Object.FindObjectOfType<KickActivator>().disableKick);
		Assert.True(Object.FindObjectOfType<PowerAndSimpleAttackButton>().disablePowerAttack);

		((RectTransform)Arena.AttackButton.transform).pivot = new Vector2(0f, 1f);
		Play("Tap the attack button");
		// The attack step runs at half speed and moves the button under the Fade overlay with a
		// click hint; by the endurance message, the speed and the parent are back.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("Fade", Arena.AttackButton.transform.parent.name);
		Assert.Equal(new Vector2(0f, 1f), ((RectTransform)Arena.Controls.transform.Find("Dummy element")).pivot);
		Assert.NotNull(Arena.AttackButton.GetComponentInChildren<ButtonClickHint>());
		Play("Endurance comes back");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Arena.Controls.transform, Arena.AttackButton.transform.parent);
		Assert.False(Arena.MoveJoystick.transform.Find("Glow").gameObject.activeSelf);
		Play();

		Assert.IsType<BattleTutorial>(Result.StartParams);
		Assert.True(Result.IsPlayerAlive);
		Assert.True(PlayerDataManager.IsCompletedTutorial(9000));
		// Finishing 9000 marks that tutorial done but leaves TutorialProgress at 0, which the last
		// tutorial fight moves to 1.
		Assert.Equal(0, GameData.GetGameData().TutorialProgress);
		var victory = Panel("VictoryPanel");
		// Replay is clicked before NextFight, and NextFight still starts tutorial 9001.
		EngineHost.Click(ArenaScene.Button(victory, "Replay"));
		EngineHost.Click(ArenaScene.Button(victory, "NextFight"));
		EngineHost.RunFrames(2);
		Assert.Equal(9001, Arena.Tutorial.TutorialProfile.Id);
	}

	[Fact]
	public void AForcedTutorialFightTeachesBlockingThenKickingWithTheShield()
	{
		StaticBattleGenerator.Start(new BattleTutorial(9001));
		EngineHost.RunFrames(2);

		Assert.Equal(9001, Arena.Tutorial.TutorialProfile.Id);
		Assert.Contains(TPCStaticActionListner.TPCHuman.Character.ClosedOnHuman.AllCarringObjects, c => c.CarredRPGGameObject is Weapon w && w.Weapon_Type == WeaponType.Shield);
		Assert.False(Object.FindObjectOfType<BtnBlockOnDown>().disableBlock);
		Assert.True(Object.FindObjectOfType<KickActivator>().disableKick);
		var blocked = 0;
		// Counts hits that the block reduced, seen as damage before blocking above the damage
		// dealt; three are expected before the kick step.
		TPCStaticActionListner.TPCHuman.OnAddActiveInteraction += i =>
		{
			if (i is DamageInteraction d && d.DamageBeforeBlock > d.Damag.ValueDamag)
				blocked++;
		};
		Play("Kick");
		Assert.Equal(3, blocked);
		Assert.False(Object.FindObjectOfType<KickActivator>().disableKick);
		Play();

		Assert.True(Result.IsPlayerAlive);
		Assert.True(PlayerDataManager.IsCompletedTutorial(9001));
		Assert.False(PlayerDataManager.IsCompletedTutorial(9000));
	}

	// The first two tutorial fights done, the next fight is the last one's.
	private static void StartTheLastTutorialFight()
	{
		PlayerDataManager.SetCompeletedTutorial(9000, true);
		PlayerDataManager.SetCompeletedTutorial(9001, true);
		// With -1 the generator picks the tutorial; once 9000 and 9001 are done, the tests expect
		// 9002.
		StaticBattleGenerator.Start(new BattleTutorial(-1));
		EngineHost.RunFrames(2);
	}

	[Fact]
	public void InTheLastTutorialFightTheOpponentComesUpToAPlayerWhoWaits()
	{
		StartTheLastTutorialFight();
		Assert.StartsWith("Your opponent", Message);

		// No input is sent, so reaching the dodge step shows that the opponent closes the distance
		// on its own.
		Assert.True(EngineHost.RunUntil(() => Message.StartsWith("Swipe"), 30 * 20));
	}

	[Fact]
	public void TheLastTutorialFightTeachesDodgeAndHeavyBlowAndMarksTheTutorialDone()
	{
		StartTheLastTutorialFight();
		Assert.Equal(9002, Arena.Tutorial.TutorialProfile.Id);
		var trigger = Arena.AttackButton.GetComponent<EventTrigger>();
		// A copy of the attack button's event entries, kept to check that they are swapped out
		// during the heavy-blow step and restored afterwards.
		var entries = trigger.triggers.ToList();

		Play("Swipe");
		Assert.Equal(0.3f, Time.timeScale);
		Play("Hold the attack");
		Assert.DoesNotContain(trigger.triggers, entries.Contains);
		Play("Now finish");
		Assert.Equal(entries, trigger.triggers);
		Play();

		Assert.True(Result.IsPlayerAlive);
		Assert.NotNull(Panel("LeagueRewardPanel"));
		Restart();
		// Checked after Restart, so these values outlived it.
		Assert.Equal(1, GameData.GetGameData().TutorialProgress);
		Assert.True(PlayerDataManager.IsCompletedTutorial(9002));
	}
}

public class MenuTutorialTests : GameTest
{
	// The main menu of a player who has not done its tutorial.
	private static MainMenuScene NewPlayersMenu()
	{
		FirstOpenGoldPanel.Shows = 1;
		var menu = MainMenuScene.Build();
		// The short run lets the menu tutorial start before the caller reads its state.
		EngineHost.RunSeconds(0.2f);
		return menu;
	}

	private static Text Message(MainMenuScene menu)
	{
		return MainMenuScene.FindIn<Text>(menu.Root.transform, "Message");
	}

	[Fact]
	public void TheMenuTutorialLeadsToTheShopsSwordAndResumesWhereItWasAfterARestart()
	{
		// The first-open offer, bought before the tutorial, grants swords of its own.
		GameData.GetGameData().AddComplitedNonConsameblePurchase("com.lornemex.gg.start.pack.low");
		var menu = NewPlayersMenu();
		var shop = MainMenuScene.FindIn<Button>(menu.Root.transform, "ShopButton");
		Assert.Equal("Open the shop.", Message(menu).text);
		Assert.Equal("Fade", shop.transform.parent.name);
		Assert.True(shop.transform.parent.gameObject.activeSelf);
		Assert.NotNull(menu.ActiveWindow.Find("Dummy element"));
		Assert.True(shop.transform.Find("Glow").gameObject.activeSelf);
		// Back navigation stays disabled for the whole menu tutorial and is allowed again once the
		// tutorial is complete.
		Assert.True(menu.Manager.DisableBack);

		EngineHost.Click(shop);
		EngineHost.RunFrame();
		Assert.NotNull(menu.ActiveWindow.GetComponent<ShopV2TabPanel>());
		Assert.Equal("Choose the weapons.", Message(menu).text);
		// The key is set once the shop opens and is gone after the sword is clicked; after
		// Restart, the menu comes back at the sword step.
		Assert.Equal("9003|2", PlayerPrefs.GetString(MenuTutorialController.savedTutorialDataKey));
		EngineHost.Click(menu.ActiveWindow.Find("TabButton4").gameObject);
		EngineHost.RunFrames(2);
		Assert.Equal("Take a look at this sword.", Message(menu).text);

		Restart();
		menu = NewPlayersMenu();
		Assert.NotNull(menu.ActiveWindow.GetComponent<ShopV2TabPanel>());
		Assert.Equal("Take a look at this sword.", Message(menu).text);
		// The sword is the one shop item marked TutorialLockedShopItem; clicking it completes the
		// menu tutorial.
		var sword = menu.ActiveWindow.GetComponentsInChildren<UiManageableElement>().Single(e => e.Type == UiManageableElementType.TutorialLockedShopItem);
		EngineHost.Click(sword.gameObject);

		Assert.True(PlayerDataManager.IsCompletedTutorial(MainMenuScene.MenuTutorialId));
		Assert.False(PlayerPrefs.HasKey(MenuTutorialController.savedTutorialDataKey));
		Assert.Null(Object.FindObjectOfType<TutorialUi>());
		Assert.False(menu.Manager.DisableBack);
	}

	[Fact]
	public void AfterTheTutorialsTheMenuShowsNoTutorialOverlay()
	{
		// A TutorialProgress of 1 follows the last tutorial fight, and with it neither the
		// ShowMessage button nor the message is active.
		GameData.GetGameData().TutorialProgress = 1;
		var menu = NewPlayersMenu();

		Assert.False(MainMenuScene.FindIn<Button>(menu.Root.transform, "ShowMessage").gameObject.activeInHierarchy);
		Assert.False(Message(menu).gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheMessageGrowsShowsItsTextAndShrinksAwayUntilItsButtonShowsItAgain()
	{
		var menu = NewPlayersMenu();
		var panel = Message(menu).transform.parent;
		var button = MainMenuScene.FindIn<Button>(menu.Root.transform, "ShowMessage");
		Assert.True(panel.gameObject.activeSelf);
		Assert.False(Message(menu).gameObject.activeSelf);

		// At first the panel is active with its text hidden; after one second the text shows at
		// 800 by 200, and five seconds later the panel hides and its button appears.
		EngineHost.RunSeconds(1f);
		Assert.True(Message(menu).gameObject.activeSelf);
		Assert.Equal(new Vector2(800f, 200f), ((RectTransform)panel).sizeDelta);
		EngineHost.RunSeconds(5f);
		Assert.False(panel.gameObject.activeSelf);
		Assert.True(button.gameObject.activeSelf);

		EngineHost.Click(button);
		Assert.True(panel.gameObject.activeSelf);
		Assert.False(button.gameObject.activeSelf);
	}
}

public class OlderTutorialStepTests : GameTest
{
	[Fact]
	public void TheOlderAttackStepSlowsTimePointsAtTheAttackButtonAndEndsWhenItIsTapped()
	{
		// Builds the least the older attack step needs: a canvas with a hidden attack button
		// handed to TutorialInitializer, and a click-hint prefab whose animator is set by
		// reflection.
		var canvas = Ui.Node("Canvas");
		canvas.AddComponent<Canvas>();
		var attack = Ui.Button(canvas.transform, "Attack");
		attack.gameObject.SetActive(false);
		canvas.AddComponent<TutorialInitializer>().AttackButton = attack;
		var hint = Ui.Prefab("ClickHint");
		SetField(hint.AddComponent<ButtonClickHint>(), "_animator", hint.AddComponent<Animator>());
		Build<TSSimpleAttack>("Step", s =>
		{
			SetField(s, "_buttonClickHintPrefab", hint.GetComponent<ButtonClickHint>());
			s.gameObject.AddComponent<DZTimeScale.TimeScaleLimitContainer>().enabled = false;
		});

		EngineHost.RunSeconds(1.1f);
		// After a little more than a second, the step has slowed time to 0.1, shown its message
		// and pointed the hint at the attack button.
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal("Tap the attack button to strike!", GameObject.Find(MessagesManager.MessageName).GetComponentInChildren<Text>().text);
		Assert.Equal(attack.transform, Object.FindObjectOfType<ButtonClickHint>().Target);

		EngineHost.Click(attack);
		EngineHost.RunFrame();
		// The tap ends the step: time runs at 1 again, the button is hidden again, and the hint
		// and message are removed.
		Assert.Equal(1f, Time.timeScale);
		Assert.False(attack.gameObject.activeSelf);
		Assert.Null(Object.FindObjectOfType<ButtonClickHint>());
		Assert.Null(GameObject.Find(MessagesManager.MessageName));
	}

	[Fact]
	public void TheOlderDodgeStepShowsTheHiddenJoystickWithItsHintAndEndsWithTheSwipe()
	{
		// The dodge step takes a running battle's joystick, so a tutorial fight is started and its
		// joystick hidden first.
		Scenes.Load();
		StaticBattleGenerator.Start(new BattleTutorial(-1));
		EngineHost.RunFrames(2);
		var joystick = Scenes.Arena.MoveJoystick;
		joystick.SetActive(false);
		Build<TutorialInitializer>("Initializer", t => t.MoveJoystick = joystick);
		var hint = Ui.Prefab("SwipeHint");
		hint.AddComponent<JoystickSwipeHint>();
		Ui.Add<Animator>(hint.transform, "Finger");
		Build<TSEvade>("Step", s =>
		{
			SetField(s, "_joystickSwipeHintPrefab", hint.GetComponent<JoystickSwipeHint>());
			s.gameObject.AddComponent<DZTimeScale.TimeScaleLimitContainer>().enabled = false;
		});

		// The step shows the hidden joystick itself and points the hint at its Stick child; a
		// sideways swipe ends the step, hiding the joystick and restoring normal time.
		EngineHost.RunUntil(() => joystick.activeSelf, 30 * 5);
		Assert.True(joystick.activeSelf);
		Assert.Equal(joystick.transform.Find("Stick"), Object.FindObjectOfType<JoystickSwipeHint>().Target);
		Assert.Equal("Swipe the joystick sideways to dodge!", GameObject.Find(MessagesManager.MessageName).GetComponentInChildren<Text>().text);

		EngineHost.SetAxis("Horizontal", 1f);
		EngineHost.RunFrame();
		Assert.False(joystick.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
