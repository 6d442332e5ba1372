using System.Collections.Generic;
using System.Linq;
using Game.Framework.Systems;
using GladiatorMainMenu;
using UiManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
	private static bool Shown(MainMenuScene menu, HeaderElementType type)
	{
		return menu.Root.GetComponentsInChildren<HeaderElement>(true).First(e => e.Type == type).gameObject.activeSelf;
	}

	[Fact]
	public void AClickOpensAWindowWithItsTitleAndHeaderAndBackReturns()
	{
		var menu = Menu();
		Assert.Equal("Gladiator", menu.Title.text);
		Assert.False(menu.BackButton.activeSelf);

		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		Assert.Equal("Profile", menu.Title.text);
		Assert.NotNull(menu.ActiveWindow.GetComponent<ProfileWindow>());
		Assert.True(menu.MenuButton.activeSelf);
		Assert.True(Shown(menu, HeaderElementType.Gold));
		Assert.False(Shown(menu, HeaderElementType.EnergyBar));

		menu.Manager.ShowWindow(menu.SettingsWindow);
		Assert.True(menu.BackButton.activeSelf);
		EngineHost.Click(menu.BackButton);
		EngineHost.RunFrame();
		Assert.Equal("Profile", menu.Title.text);
		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		Assert.Equal("Gladiator", menu.Title.text);
		Assert.True(menu.SettingsButton.activeSelf);
	}

	[Fact]
	public void ArgumentsReachTheWindowsInit()
	{
		var menu = Menu();

		menu.Manager.ShowWindow(menu.SpecialOffersWindow, new UiPanelArgs { specialRewardTypes = new List<SpecialRewardType> { SpecialRewardType.StarterPackLow } });

		Assert.True(menu.ActiveWindow.Find("StarterPackLow").gameObject.activeSelf);
		Assert.False(menu.ActiveWindow.Find("StarterPackMedium").gameObject.activeSelf);
		Assert.True(menu.ActiveWindow.Find("StarterHeading").gameObject.activeSelf);
	}

	[Fact]
	public void AWindowThatIsRenamingKeepsTheBackForItself()
	{
		var menu = Menu();
		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		EngineHost.Click(menu.Button("Rename"));
		Assert.True(menu.ActiveWindow.GetComponentInChildren<RenamePanel>().Renaming);

		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();

		Assert.Equal("Profile", menu.Title.text);
		Assert.False(menu.ActiveWindow.GetComponentInChildren<RenamePanel>().Renaming);
	}

	[Fact]
	public void AWindowPresetOnTheStackOpensOnStart()
	{
		var first = Menu();
		MainMenuManager.WindowPrefubsStack.Push(first.ProfileWindow);
		SceneManager.LoadScene(MainMenuScene.Name);
		EngineHost.RunFrame();

		var menu = Menu();

		Assert.Equal("Profile", menu.Title.text);
	}

	[Fact]
	public void EscapeClicksTheNewestBackButtonOrAsksToQuit()
	{
		var menu = Menu();
		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		menu.Manager.ShowWindow(menu.SettingsWindow);
		EngineHost.RunFrame();

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Assert.Equal("Profile", menu.Title.text);

		EngineHost.Click(menu.MenuButton);
		EngineHost.RunFrame();
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrame();
		EngineHost.Click(GameObject.Find(MessagesManager.DialogName).transform.Find("Yes").gameObject);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TheChosenProfileTabOpensAndIsRemembered()
	{
		var menu = Menu();
		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		Assert.NotNull(menu.ActiveWindow.GetComponentInChildren<RenamePanel>());

		EngineHost.Click(menu.Button("TabButton1"));
		EngineHost.RunFrame();
		Assert.Equal("AchievementsTab(Clone)", menu.ActiveWindow.Find("Tab").GetChild(0).name);
		Assert.Equal(1, PlayerPrefs.GetInt("LastProfileWindowTab"));

		Restart();
		menu = Menu();
		EngineHost.Click(menu.Button("ProfileButton"));
		EngineHost.RunFrame();
		Assert.Null(menu.ActiveWindow.GetComponentInChildren<RenamePanel>());

		var toCharacter = Build<BtnSetPanelIndexInShop>("ToCharacter", b =>
			SetField(b, "indexType", System.Enum.ToObject(typeof(BtnSetPanelIndexInShop).GetField("indexType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType, 1)));
		EngineHost.Click(toCharacter);
		EngineHost.RunFrame();
		Assert.NotNull(menu.ActiveWindow.GetComponentInChildren<RenamePanel>());
	}

	[Fact]
	public void TheCountersShowGoldAndGloryAndFollowThem()
	{
		GameData.GetGameData().CurrentGold = 1500;
		PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint = 12;
		var menu = Menu();
		EngineHost.RunSeconds(3);
		Assert.Equal(1500.ToString("N0"), menu.Gold.text);
		Assert.Equal("12", menu.Glory.text);

		GameData.GetGameData().CurrentGold = 40;
		PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint = 20;
		EngineHost.RunSeconds(3);

		Assert.Equal("40", menu.Gold.text);
		Assert.Equal("20", menu.Glory.text);
	}
}
