using UnityEngine;

/// <summary>
/// The main character's attack, speed and armour as saved, and as they would be with the item
/// selected in the shop; the bars below it draw both. The values are taken when the selection
/// changes, before the shop dresses the character in the selected item.
/// </summary>
public class MainCharacteraramsDelta : MonoBehaviour
{
	private readonly DressingRoom _dressingRoom = new DressingRoom();

	public float SavedStrength { get; private set; }
	public float SavedSpeed { get; private set; }
	public float SavedArmor { get; private set; }
	public float CurrentStrength { get; private set; }
	public float CurrentSpeed { get; private set; }
	public float CurrentArmor { get; private set; }

	private void OnEnable()
	{
		ShopItemDescription.OnSelectChanged += OnSelectChanged;
		OnSelectChanged();
	}

	private void OnDisable()
	{
		ShopItemDescription.OnSelectChanged -= OnSelectChanged;
	}

	private void OnSelectChanged()
	{
		CurrentStrength = SavedStrength = _dressingRoom.CurrentStrength;
		CurrentSpeed = SavedSpeed = _dressingRoom.CurrentSpeed;
		CurrentArmor = SavedArmor = _dressingRoom.CurrentArmorPower;
		var selected = ShopItemDescription.Inst != null ? ShopItemDescription.Inst.ShopBtn : null;
		if (selected == null)
			return;
		_dressingRoom.DressNewItemToMainCharacter(ItemManagerAsset.GenerateRpgObject(selected.ShopItem));
		CurrentStrength = _dressingRoom.NewStrength;
		CurrentSpeed = _dressingRoom.NewSpeed;
		CurrentArmor = _dressingRoom.NewArmorPower;
	}
}
