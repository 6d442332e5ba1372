using AdapterRPGtoTPC;
using DZ_RPG_Engine;

/// <summary>
/// Dresses the main character the player looks at in the menu. Changes stay unsaved until Save;
/// Unload drops them (the save file is read again) and shows the character as saved.
/// </summary>
public static class StaticCharacterCustomizator
{
	public static void ClothObject(RPGGameObject rpgObject)
	{
		var character = GameData.GetGameData().MainCharacter;
		DressingRoom.ClothObject(rpgObject, character);
		SpawnerRPGObjects.Dress(character);
	}

	public static void Unload()
	{
		var shown = RPGGOTransformsManager.GetTransform(GameData.GetGameData().MainCharacter);
		GameData.Unload();
		if (shown == null)
			return;
		RPGGOTransformsManager.Register(GameData.GetGameData().MainCharacter, shown);
		SpawnerRPGObjects.Dress(GameData.GetGameData().MainCharacter);
	}

	public static void Save()
	{
		GameData.GetGameData().Save();
	}
}
