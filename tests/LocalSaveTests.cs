using System.IO;
using System.Linq;
using DZ_RPG_Engine;
using UnityEngine;
using XLocalize;
using UnityEngine.UI;
using Xunit;

public class LocalSaveTests : GameTest
{
	private static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "gladiatorSaveFile_ver03.bin"); }
	}

	[Fact]
	public void ANewGameIsALevelThreeFighterHoldingTheBladeItOwns()
	{
		var data = GameData.GetGameData();

		Assert.Equal(3, data.MainCharacter.Level);
		Assert.True(data.MainCharacter.ControlledByPlayer);
		var blade = Assert.IsType<Weapon>(Assert.Single(data.MainCharacter.ClosedOnHuman.AllCarringObjects).CarredRPGGameObject);
		Assert.Equal(WeaponType.Blade, blade.Weapon_Type);
		Assert.Equal(3, blade.Appearance);
		Assert.Same(blade, Assert.Single(data.GetPurchasedItems()));
	}

	[Fact]
	public void ASaveIsReadBackOnTheNextStart()
	{
		var saves = 0;
		GameData.OnSaved += () => saves++;
		var data = GameData.GetGameData();
		data.CurrentGold = 1234;
		data.Save();
		Assert.Equal(1, saves);

		Restart();
		var loaded = GameData.GetGameData();

		Assert.NotSame(data, loaded);
		Assert.Equal(1234, loaded.CurrentGold);
		var blade = loaded.MainCharacter.ClosedOnHuman.AllCarringObjects[0].CarredRPGGameObject;
		Assert.Same(loaded.MainCharacter, blade.CarredBy);
		Assert.Same(blade, loaded.GetPurchasedItems()[0]);
	}

	[Fact]
	public void AnEmptyFileStartsANewGame()
	{
		File.WriteAllBytes(SavePath, new byte[0]);

		Assert.Equal(0, GameData.GetGameData().CurrentGold);
		Assert.False(File.Exists(SavePath));
	}

	[Fact]
	public void AnUnreadableFileGivesAFreshGameTheDialogAndARewrite()
	{
		File.WriteAllBytes(SavePath, new byte[] { 1, 2, 3, 4, 5 });

		var data = GameData.GetGameData();

		Assert.Equal(0, data.CurrentGold);
		var dialog = GameObject.Find(MessagesManager.DialogName);
		Assert.Equal(XLocalization.Get("errorSavingMessage"), dialog.transform.Find("Text").GetComponent<Text>().text);
		Assert.NotEqual("errorSavingMessage", XLocalization.Get("errorSavingMessage"));
		Restart();
		Assert.NotNull(GameData.GetGameData().MainCharacter);
		Assert.Null(GameObject.Find(MessagesManager.DialogName));
	}

	[Fact]
	public void AFullDiskKeepsThePlayersDataAndSaysSo()
	{
		var data = GameData.GetGameData();
		for (var i = 0; i < 11; i++)
			data.AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(i, WeaponType.Blade));
		data.CurrentGold = 1234;
		File.CreateSymbolicLink(SavePath, "/dev/full");

		data.Save();

		Assert.Same(data, GameData.GetGameData());
		Assert.Equal(1234, GameData.GetGameData().CurrentGold);
		Assert.Equal(12, GameData.GetGameData().GetPurchasedItems().Length);
		Assert.NotNull(GameObject.Find(MessagesManager.DialogName));
	}

	[Fact]
	public void TheOldTutorialKeyIsConvertedOnce()
	{
		GameData.GetGameData().Save();
		Restart();
		PlayerPrefs.SetInt("IsTutorialStarted", 2);

		Assert.Equal(2, GameData.GetGameData().TutorialProgress);
		Assert.False(PlayerPrefs.HasKey("IsTutorialStarted"));
		GameData.GetGameData().TutorialProgress = 0;
		GameData.Unload();
		Assert.Equal(0, GameData.GetGameData().TutorialProgress);
	}
}
