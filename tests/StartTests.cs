/*
 * Runs the start from LoadingScene into the main menu, with the consent dialog and GdprState in
 * PlayerPrefs. It also checks that dated gold rewards are paid once and that withdrawing consent
 * rebuilds the menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
	private MainMenuScene _menu;

	/// <summary>
	/// Sets FirstOpenGoldPanel.Shows to 1 and hooks sceneLoaded so the main menu is built when its
	/// scene loads and kept in _menu.
	/// </summary>
	private LoadingScene Start()
	{
		FirstOpenGoldPanel.Shows = 1;
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == MainMenuScene.Name)
				_menu = MainMenuScene.Build();
		};
		return LoadingScene.Build();
	}

	[Fact]
	public void TheStartSignsInPassesTheConsentAndOpensTheMainMenu()
	{
		var loading = Start();
		Assert.True(EngineHost.RunUntil(() => loading.DialogShown));
		EngineHost.RunSeconds(2f);
		// Two seconds without accepting do not reach the menu.
		Assert.Null(_menu);

		EngineHost.Click(loading.Accept);
		EngineHost.RunSeconds(2f);

		Assert.Equal((int)GdprState.Accepted, PlayerPrefs.GetInt("GdprState"));
		Assert.Equal("Gladiator", _menu.Title.text);
		EngineHost.Click(_menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		Assert.StartsWith("Gladiator#", MainMenuScene.FindIn<UnityEngine.UI.Text>(_menu.ActiveWindow, "DisplayName").text);
	}

	[Fact]
	public void AStartPaysTheDatedGoldThatIsDueOnceAndSavesIt()
	{
		PlayerPrefs.SetInt("GdprState", (int)GdprState.Accepted);
		var data = GameData.GetGameData();
		data.AddComplitedNonConsameblePurchase("com.lornemex.gg.start.pack.low");
		// Bought three days ago: the first two daily rewards are due.
		data.RewardsByDates = data.RewardsByDates.Select(r => new GameData.GoldRewardByDate(r.Gold, r.Date.AddDays(-2), r.ID)).ToList();
		data.Save();

		// Two starts in a row both see 3500 + 2 × 500 gold and 13 rewards left, so the second
		// start pays nothing again; GameData.Unload forces a reload from the saved data.
		for (var start = 0; start < 2; start++)
		{
			Restart();
			Start();
			EngineHost.RunSeconds(2f);
			Assert.NotNull(_menu);
			GameData.Unload();
			Assert.Equal(3500 + 2 * 500, GameData.GetGameData().CurrentGold);
			Assert.Equal(13, GameData.GetGameData().RewardsByDates.Count);
		}
	}

	[Fact]
	public void AStoredConsentSkipsTheDialog()
	{
		PlayerPrefs.SetInt("GdprState", (int)GdprState.Accepted);
		// Offline with stored consent, the menu still opens within three frames.
		EngineHost.SetInternet(false);

		var loading = Start();
		EngineHost.RunFrames(3);

		Assert.False(loading.DialogShown);
		Assert.NotNull(_menu);
	}

	[Fact]
	public void WithdrawingStoresRejectedAndReturnsToTheMainMenu()
	{
		PlayerPrefs.SetInt("GdprState", (int)GdprState.Accepted);
		Start();
		EngineHost.RunFrames(3);
		var first = _menu;
		EngineHost.Click(first.SettingsButton);
		EngineHost.RunFrame();

		EngineHost.Click(_menu.Button("Withdraw"));
		EngineHost.RunFrames(2);

		Assert.Equal((int)GdprState.Rejected, PlayerPrefs.GetInt("GdprState"));
		// A different instance shows that the menu was built again.
		Assert.NotSame(first, _menu);
	}
}
