using System;
using System.Linq;
using DZ_RPG_Engine;
using Xunit;

public class PurchaseGrantTests : GameTest
{
	[Fact]
	public void AStarterPackGrantsItsStatsItemsAndGoldOnceAndSchedulesItsDailyGold()
	{
		var data = GameData.GetGameData();

		data.AddComplitedNonConsameblePurchase("com.lornemex.gg.start.pack.low");
		data.AddComplitedNonConsameblePurchase("com.lornemex.gg.start.pack.low");

		Assert.Equal(15f, data.MainCharacter.MaxSterngth);
		Assert.Equal(15f, data.MainCharacter.MaxHealth);
		Assert.Equal(3500, data.CurrentGold);
		var items = data.GetPurchasedItems();
		Assert.Equal(6, items.Length);
		Assert.Single(items.OfType<ClothArmor>());
		Assert.Equal(15, data.RewardsByDates.Count);
		Assert.All(data.RewardsByDates, r => Assert.Equal(500, r.Gold));
		Assert.Equal(DateTime.Today.AddDays(1), data.RewardsByDates[0].Date);
		var reminder = NotifyController.GetNotificationStatic(NotificationType.starterPackInApp);
		Assert.NotNull(reminder);
		Assert.True(reminder.DateTimeNotification > DateTime.Now.AddHours(1));
	}

	[Fact]
	public void AConsumablePackGrantsEachTimeItIsBought()
	{
		var data = GameData.GetGameData();

		data.AddCompletedConsumablePurchase("com.gg.special.1499");
		data.AddCompletedConsumablePurchase("com.gg.special.1499");

		Assert.Equal(52000, data.CurrentGold);
		Assert.Equal(5, data.GetPurchasedItems().Length);
	}

	[Fact]
	public void RewardsDueByDateArePaidAndRemoved()
	{
		var data = GameData.GetGameData();
		data.RewardsByDates.Add(new GameData.GoldRewardByDate(500, DateTime.Now.AddDays(-2)));
		data.RewardsByDates.Add(new GameData.GoldRewardByDate(700, DateTime.Now.AddDays(-1)));
		data.RewardsByDates.Add(new GameData.GoldRewardByDate(900, DateTime.Now.AddDays(1)));

		var paid = data.TryExecuteRewardsOnCurrentDate();

		Assert.Equal(new[] { 500, 700 }, paid.Select(r => r.Gold));
		Assert.Equal(1200, data.CurrentGold);
		Assert.Equal(900, Assert.Single(data.RewardsByDates).Gold);
	}
}
