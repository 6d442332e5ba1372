using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
	private MainMenuScene _menu;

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
	public void AStoredConsentSkipsTheDialog()
	{
		PlayerPrefs.SetInt("GdprState", (int)GdprState.Accepted);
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
		Assert.NotSame(first, _menu);
	}
}
