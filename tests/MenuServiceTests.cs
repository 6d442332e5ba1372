using System.Collections.Generic;
using Firebase.Messaging;
using Game.Framework.Systems;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuServiceTests : GameTest
{
	private static MainMenuScene SignedInMenu()
	{
		LoadingScene.Build();
		Assert.True(EngineHost.RunUntil(() => PlayerDataManager.IsDataLoaded, 300));
		var menu = Menu();
		EngineHost.RunSeconds(1f);
		return menu;
	}

	[Fact]
	public void ANameNeedsThreeToTwentyFiveCharacters()
	{
		var menu = SignedInMenu();
		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		var input = MainMenuScene.FindIn<InputField>(menu.ActiveWindow, "NameInput");
		var error = MainMenuScene.FindIn<Text>(menu.ActiveWindow, "Error");

		EngineHost.Click(menu.Button("Rename"));
		input.text = "Al";
		EngineHost.Click(MainMenuScene.FindIn<Button>(menu.ActiveWindow, "Confirm"));
		Assert.Equal(Color.red, error.color);

		input.text = "Maximus";
		EngineHost.Click(MainMenuScene.FindIn<Button>(menu.ActiveWindow, "Confirm"));
		EngineHost.RunFrames(3);
		Assert.Equal("Maximus", PlayFabStandIn.GetDisplayName(Me));
		Assert.Equal("Maximus", MainMenuScene.FindIn<Text>(menu.ActiveWindow, "DisplayName").text);
	}

	[Fact]
	public void APushTokenIsRegisteredAndEachMessageOpensItsScreen()
	{
		var menu = SignedInMenu();

		FirebaseMessaging.HostRaiseToken("token-1");
		EngineHost.RunFrames(2);
		FirebaseMessaging.HostRaiseMessage(new Dictionary<string, string> { { "screen", "arena" } });
		EngineHost.RunFrame();

		Assert.Equal("token-1", PlayFabStandIn.GetPushToken(Me));
		Assert.Equal("Arena", menu.Title.text);

		FirebaseMessaging.HostRaiseMessage(new Dictionary<string, string> { { "screen", "shop_special" } });
		EngineHost.RunFrame();
		Assert.NotNull(menu.ActiveWindow.GetComponent<ShopV2TabPanel>());
		Assert.NotNull(menu.ActiveWindow.GetComponentInChildren<GladiatorMainMenu.SpecialInAppsWindow>());
		FirebaseMessaging.HostRaiseMessage(new Dictionary<string, string> { { "screen", "story" } });
		EngineHost.RunFrame();
		Assert.Equal(menu.HomeWindow, GladiatorMainMenu.MainMenuManager.WindowPrefubsStack.Peek());
	}

	[Fact]
	public void APushMessageAfterTheMenuIsGoneIsLeftAlone()
	{
		SignedInMenu();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Arena1");
		EngineHost.RunFrame();

		FirebaseMessaging.HostRaiseMessage(new Dictionary<string, string> { { "screen", "arena" } });
		FirebaseMessaging.HostRaiseToken("token-3");
		EngineHost.RunSeconds(2f);

		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ANewerStoreVersionAsksToUpdate()
	{
		PlayFabStandIn.SetTitleData(GameDataCloudSaverAdapter.VersionKey, "1.1");
		SignedInMenu();
		EngineHost.RunSeconds(1.5f);

		var dialog = GameObject.Find(MessagesManager.DialogName);
		Assert.Equal("A new version of the game is available. Update now?", dialog.transform.Find("Text").GetComponent<Text>().text);
		EngineHost.RunSeconds(3f);
		Assert.Single(Object.FindObjectsOfType<Canvas>(), c => c.name == MessagesManager.DialogName);
		EngineHost.Click(dialog.transform.Find("Ok").gameObject);
		Assert.Contains(EngineHost.OpenedUrls, u => u.StartsWith("https://play.google.com/"));
		EngineHost.RunSeconds(3f);
		Assert.Null(GameObject.Find(MessagesManager.DialogName));
	}

	[Fact]
	public void AnAdminSeesTheToolsThatGrantGoldAndStoryProgress()
	{
		var menu = SignedInMenu();
		Assert.False(menu.Admin.activeSelf);
		FirebaseMessaging.HostRaiseToken("token-2");

		PlayerDataManager.GetCurrentAccount().IsAdmin = true;
		EngineHost.RunSeconds(0.5f);
		Assert.True(menu.Admin.activeSelf);

		EngineHost.Click(menu.Admin.transform.Find("AddGold").gameObject);
		EngineHost.Click(menu.Admin.transform.Find("NextFight").gameObject);
		EngineHost.RunFrame();

		Assert.Equal(10000, GameData.GetGameData().CurrentGold);
		Assert.Equal(1, PlayerDataManager.GetCurrentAccount().StoryProgress);
		Assert.Equal("you token: token-2", menu.Admin.transform.Find("PushToken").GetComponent<Text>().text);
	}
}
