/*
 * Melee tests on fighters spawned straight onto the x axis with their AI turned off, so they act
 * only when a test starts an action. Blow measures damage as the target's health drop over one
 * second after a forward attack. The tests cover frontal guards, kicks breaking a block, a single
 * kill event, no damage right after a revive, the endurance cost of a heavy blow and AI targeting
 * by FractionMask. The last test checks that the time scale follows the slowest limit.
 */
using System.Linq;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using DZTimeScale;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	// A fighter standing at x on the line, facing along it to the right or the left.
	private static Human Fighter(float x, bool facingRight, int fraction, bool shield = false)
	{
		// Each fighter starts with 10 health, as the later asserts show, and carries blade 3 in
		// the right hand and, if asked, shield 2.
		var character = new HumanCharacter(new Vector3(x, 0, 0), Quaternion.LookRotation(facingRight ? Vector3.right : Vector3.left), 1, 10f)
		{
			FractionMask = fraction
		};
		character.ClosedOnHuman.TryCarryObject(CarringType.RightHand, RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.Blade));
		if (shield)
			character.ClosedOnHuman.TryCarryObject(CarringType.Shield, RPGObjectsAsset.Instance.GetWeapon(2, WeaponType.Shield));
		var human = (Human)SpawnerRPGObjects.Spawn(character);
		// The AI is disabled so the fighter stays still until a test acts.
		var ai = human.GetComponent<AICharacterAdapter>();
		if (ai != null)
			ai.enabled = false;
		return human;
	}

	// The damage of the next blow the attacker strikes at the target.
	private static float Blow(Human attacker, Human target)
	{
		var before = target.Character.CurrentHealth;
		attacker.Actions.Attacks.AttackToForward.StartAction();
		EngineHost.RunSeconds(1f);
		return before - target.Character.CurrentHealth;
	}

	[Fact]
	public void AGuardLowersABlowFromTheFrontOnly()
	{
		var attacker = Fighter(0, true, 1);
		var target = Fighter(1.5f, false, 2, shield: true);
		EngineHost.RunFrame();
		var open = Blow(attacker, target);
		// An unguarded blow deals WeaponAttackPower(1.02, 1.36) × AttackPowerMultiplier(10).
		Assert.Equal(MathFunctions.WeaponAttackPower(1.02f, 1.36f) * MathFunctions.AttackPowerMultiplier(10), open, 3);

		target.BlockHeld = true;
		// A guard held toward the attacker divides the blow by 1 + 2.4 / 2 = 2.2.
		Assert.Equal(open / (1 + 2.4f / 2), Blow(attacker, target), 3);

		// Turned to face right, the target shows its back, and the full blow lands.
		target.ObjTransform.rotation = Quaternion.LookRotation(Vector3.right);
		Assert.Equal(open, Blow(attacker, target), 3);
	}

	[Fact]
	public void AKickGoesPastTheGuardPushesAndBreaksIt()
	{
		var attacker = Fighter(0, true, 1);
		var target = Fighter(1f, false, 2, shield: true);
		target.BlockHeld = true;
		EngineHost.RunFrame();
		Assert.Single(target.ActiveInteractions.OfType<BlockInteraction>());

		attacker.Actions.Attacks.Kick.StartAction();
		EngineHost.RunFrame();

		// In one frame the kick pushes the target from x = 1 to x = 2, removes its block and deals
		// 0.5 × AttackPowerMultiplier(10).
		Assert.Equal(2f, target.ObjTransform.position.x, 3);
		Assert.Empty(target.ActiveInteractions.OfType<BlockInteraction>());
		Assert.Equal(0.5f * MathFunctions.AttackPowerMultiplier(10), 10 - target.Character.CurrentHealth, 3);
	}

	[Fact]
	public void AFallenFighterIsAnnouncedOnceAndTakesNoBlowsRightAfterARevive()
	{
		var attacker = Fighter(0, true, 1);
		var target = Fighter(1.5f, false, 2);
		var kills = 0;
		// The handler adds 1 for the expected killer and victim and 100 for any other pair, so any
		// extra or wrong event breaks the count of 1.
		HumanAdapter.OnKillingHum += (killer, killed) => kills += killer == attacker.Character && killed == target.Character ? 1 : 100;
		EngineHost.RunFrame();
		target.Character.CurrentHealth = 1;
		Blow(attacker, target);
		Assert.True(target.Lying);
		Assert.Null(target.Actions.Moving.RagdollToStand);

		target.Character.CurrentHealth = 10;
		// With UndeadDelay 5 after standing up, the next blow deals 0.
		target.GetComponent<HumanAdapter>().UndeadDelay = 5;
		target.Actions.Moving.RagdollToStand.StartAction(null);
		Assert.Equal(0f, Blow(attacker, target));
		Assert.Equal(1, kills);
	}

	[Fact]
	public void WithoutEnduranceThereIsNoBlowAndTheHeavyOneCostsTwo()
	{
		var attacker = Fighter(0, true, 1);
		var target = Fighter(1.5f, false, 2);
		EngineHost.RunFrame();
		// With endurance 2, the prepared heavy blow lands with HeavyMultiplier. It leaves under 1
		// endurance and no AttackToForward to start.
		attacker.Character.CurrentEndurence = 2;
		var before = target.Character.CurrentHealth;
		attacker.Actions.Attacks.StartPrepering.StartAction(null);
		EngineHost.RunSeconds(1.2f);

		Assert.Equal(Human.HeavyMultiplier * MathFunctions.WeaponAttackPower(1.02f, 1.36f) * MathFunctions.AttackPowerMultiplier(10), before - target.Character.CurrentHealth, 2);
		Assert.True(attacker.Character.CurrentEndurence < 1);
		Assert.Null(attacker.Actions.Attacks.AttackToForward);
	}

	[Fact]
	public void TheAiGoesForTheNearestHostileFighterAndSparesAllies()
	{
		// The hostile at −3 and the friend at 6 are both 3 away from the AI at 3. The AI must pick
		// by FractionMask and hurt only the hostile.
		var hostile = Fighter(-3, true, 1);
		var friend = Fighter(6, false, 2);
		var ai = Fighter(3, false, 2);
		ai.GetComponent<AICharacterAdapter>().enabled = true;

		EngineHost.RunSeconds(5f);

		Assert.True(hostile.Character.CurrentHealth < 10);
		Assert.Equal(10f, friend.Character.CurrentHealth);
	}

	[Fact]
	public void TheGameRunsAtTheSlowestLimit()
	{
		var slow = new TimeScaleLimit(0.3f);
		var slower = new TimeScaleLimit(0.1f);
		// Time.timeScale follows the lowest limit added. Removing null changes nothing, and with
		// no limits left the scale returns to 1.
		TimeScaleManager.Add(slow);
		TimeScaleManager.Add(slower);
		Assert.Equal(0.1f, Time.timeScale);
		TimeScaleManager.Remove(slower);
		TimeScaleManager.Remove(null);
		Assert.Equal(0.3f, Time.timeScale);
		TimeScaleManager.Remove(slow);
		Assert.Equal(1f, Time.timeScale);
	}
}
