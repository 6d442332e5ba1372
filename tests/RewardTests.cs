/*
 * Applies reward profiles from EntityProfilesDb through PlayerDataManagerExtended and checks what
 * lands in GameData and in the PlayerDataManager account. Server rewards arrive as JSON, are
 * applied at once, and are pushed on stackReward with their place.
 */
using System.Linq;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using Xunit;

public class RewardTests : GameTest
{
	[Fact]
	public void ARewardGivesGoldCurrenciesBoostersAndItemsAndSavesBothStores()
	{
		var chest = (RewardProfile)EntityProfilesDb.GetProfile(1020);
		var dayReward = (RewardProfile)EntityProfilesDb.GetProfile(1100);
		var ownedBefore = GameData.GetGameData().GetPurchasedItems().Length;

		// Both profiles are applied back to back; together they give 5000 gold, 30 gems, one item
		// of appearance 9 and one mana booster, and the restart proves both stores were saved.
		PlayerDataManagerExtended.ApplyRewardProfile(chest);
		PlayerDataManagerExtended.ApplyRewardProfile(dayReward);
		Restart();

		Assert.Equal(5000, GameData.GetGameData().CurrentGold);
		Assert.Equal(30, PlayerDataManager.GetCurrentAccount().GetAmountCurrency(Currency.Gem));
		Assert.Equal(ownedBefore + 1, GameData.GetGameData().GetPurchasedItems().Length);
		Assert.Equal(9, GameData.GetGameData().GetPurchasedItems().Last().Appearance);
		Assert.Single(PlayerDataManager.GetBoosterProperty(BoosterType.Mana));
	}

	[Fact]
	public void RewardsFromTheServerArePushedAndApplied()
	{
		// The JSON names rewards by profile id with a customPlace; profile 1021 is worth 3000
		// gold, and an empty string is rejected with false.
		Assert.True(PlayerDataManagerExtended.AddPlayerRewardPlayFab("{\"rewards\":[{\"id\":1021,\"customPlace\":2}]}"));

		var pushed = PlayerDataManagerExtended.stackReward.Pop();
		Assert.Equal(2, pushed.CustomPlace);
		Assert.Equal(1021, pushed.RewardProfile.Id);
		Assert.Equal(3000, GameData.GetGameData().CurrentGold);
		Assert.False(PlayerDataManagerExtended.AddPlayerRewardPlayFab(""));
	}
}
