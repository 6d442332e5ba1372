/*
 * Tests of the player's account data held by PlayerDataManager, each on the GameTest base. One
 * test edits progress, currency, tutorials, reskins, weekly quest rewards and tournament bonuses,
 * saves, calls Restart and reads them all back. The others check the league lookup from story
 * progress, booster chaining and expiry under a replaced server clock, the tournament energy cap,
 * the arena glory event and reskin storage per kind.
 */
using System;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
	/// <summary>
	/// The direct cast throws InvalidCastException here if the profile with this id is not a
	/// BoosterProfile.
	/// </summary>
	private static BoosterProfile Booster(int id)
	{
		return (BoosterProfile)EntityProfilesDb.GetProfile(id);
	}

	[Fact]
	public void TheAccountIsMadeOnFirstUseKeptBySaveProgressAndReadBackOnTheNextStart()
	{
		var changes = 0;
		// The handler counts OnChangeData raises. The assert after SaveProgress expects exactly
		// one raise for all the edits and the save together.
		PlayerDataManager.OnChangeData += () => changes++;
		var account = PlayerDataManager.GetCurrentAccount();
		Assert.Equal(0, account.StoryProgress);

		account.StoryProgress = 7;
		account.AddAmountCurrency(Currency.Gem, 12);
		PlayerDataManager.SetCompeletedTutorial(9000, true);
		PlayerDataManager.AddAvailableReskin(7001, false);
		PlayerDataManager.GetDailyQuestData().AddReceiveWeekly(2);
		PlayerDataManager.GetCurrentTournamentUser().AddTournamentBonus((TournamentBonusProfile)EntityProfilesDb.GetProfile(4100));
		PlayerDataManager.SaveProgress();
		Assert.Equal(1, changes);

		// The account is fetched again after Restart so the asserts read what the new start
		// loaded, not the object held before.
		Restart();
		account = PlayerDataManager.GetCurrentAccount();
		Assert.Equal(7, account.StoryProgress);
		// Twelve gems are enough and thirteen are not, so exactly the 12 added came back.
		Assert.True(account.IsEnoughCurrency(Currency.Gem, 12));
		Assert.False(account.IsEnoughCurrency(Currency.Gem, 13));
		Assert.True(PlayerDataManager.IsCompletedTutorial(9000));
		Assert.Single(account.AvailableReskins);
		Assert.True(PlayerDataManager.GetDailyQuestData().IsRewardReceiveWeeklyByIndex(2));
		Assert.Equal(2f, PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(TargetType.SelfPlayer, StatType.Strength));
	}

	[Fact]
	public void StoryProgressFindsItsLeague()
	{
		PlayerDataManager.GetCurrentAccount().StoryProgress = 7;

		Assert.Equal(1, PlayerDataManager.GetLeagueIndexByProgress(7));
		Assert.Equal(3102, PlayerDataManager.GetLeagueByProgress(7).Id);
		// At progress 7 the current league progress is expected to be 1 and the league fight count
		// 6.
		Assert.Equal(1, PlayerDataManager.GetCurrentLeagueProgress());
		Assert.Equal(6, PlayerDataManager.GetCurrentLeagueCountFight());
		Assert.Equal(PlayerDataManager.GetLeagueByProgress(6).StoryLeagueModel.Color, PlayerDataManager.GetColorPrevLeague());
		// Progress 30 lies past every league: the league lookup gives null while the index lookup
		// still gives 5.
		Assert.Null(PlayerDataManager.GetLeagueByProgress(30));
		Assert.Equal(5, PlayerDataManager.GetLeagueIndexByProgress(30));
	}

	[Fact]
	public void BoostersOfATypeChainAndRunOut()
	{
		var now = new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc);
		// The lambda captures the local now, so moving now later also moves the time the manager
		// sees.
		PlayerDataManager.GetServerTime = () => now;
		PlayerDataManager.AddBooster(Booster(2000), RewardSource.Astrology);
		PlayerDataManager.AddBooster(Booster(2000), RewardSource.Astrology);
		PlayerDataManager.AddBooster(Booster(2001), RewardSource.Astrology);

		var value = 10f;
		// Starts from 10 and feeds the value through each active Resistance booster in turn. The
		// end result must be 14.4 to three decimals.
		foreach (var booster in PlayerDataManager.GetBoosterProperty(BoosterType.Resistance))
			value = booster.BoosterProfile.BoosterModel.GetBoostValue(value);
		Assert.Equal(14.4f, value, 3);

		// Twenty-five hours on, CheckTimers must have dropped every Resistance booster added
		// above.
		now = now.AddHours(25);
		PlayerDataManager.CheckTimers();
		Assert.Empty(PlayerDataManager.GetBoosterProperty(BoosterType.Resistance));
	}

	[Fact]
	public void TournamentTicketsStartFullAndStayWithinTheMaximum()
	{
		var user = PlayerDataManager.GetCurrentTournamentUser();
		Assert.Equal(5, user.CurrentEnergy);

		// Energy goes 5 − 2 = 3. The call without arguments raises it to 4. Adding 3 stops at the
		// maximum of 5. Only the call with true goes past it, to 6.
		PlayerDataManager.RemoveTournamentEnergyUser(2);
		PlayerDataManager.AddTournamentEnergyUser();
		Assert.Equal(4, user.CurrentEnergy);
		PlayerDataManager.AddTournamentEnergyUser(3);
		Assert.Equal(5, user.CurrentEnergy);
		PlayerDataManager.AddTournamentEnergyUser(1, true);
		Assert.Equal(6, user.CurrentEnergy);
	}

	[Fact]
	public void ChangingTheArenaGloryIsAnnounced()
	{
		// The tuple starts at (-1, -1) so an event that never fires fails the assert.
		var seen = Tuple.Create(-1, -1);
		GameData.OnArenaGloryChanged += (before, after) => seen = Tuple.Create(before, after);

		// Setting CountPoint directly is expected to raise OnArenaGloryChanged with the old and
		// new glory, (0, 5).
		PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint += 5;

		Assert.Equal(Tuple.Create(0, 5), seen);
	}

	[Fact]
	public void ASkinIsKeptPerKindAndPerItemLook()
	{
		PlayerDataManager.SetReskinCharacter(new AccountReskinModel { ReskinType = ReskinType.Character, CharacterColor = Color.red });
		// The second character skin replaces the first, and the cloth skin is kept apart under
		// TargetId 2.
		PlayerDataManager.SetReskinCharacter(new AccountReskinModel { ReskinType = ReskinType.Character, CharacterColor = Color.blue });
		PlayerDataManager.SetReskinCharacter(new AccountReskinModel { ReskinType = ReskinType.Cloth, TargetId = 2, ClothColor = 0.3f });
		// 7004, added with false, is removed. 7003, added with true, stays after
		// RemoveAvailableReskin, as the last assert expects.
		PlayerDataManager.AddAvailableReskin(7004, false);
		PlayerDataManager.RemoveAvailableReskin(7004);
		PlayerDataManager.AddAvailableReskin(7003, true);
		PlayerDataManager.RemoveAvailableReskin(7003);

		Assert.Equal(Color.blue, PlayerDataManager.GetReskinCharacter().CharacterColor);
		Assert.Equal(0.3f, PlayerDataManager.GetReskinCloth(2).ClothColor);
		Assert.Null(PlayerDataManager.GetReskinCloth(3));
		Assert.Equal(7003, Assert.Single(PlayerDataManager.GetCurrentAccount().AvailableReskins).Id);
	}
}
