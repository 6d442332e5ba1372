using UnityEngine;

/// <summary>
/// Moves the main menu's camera to the view of what the player looks at: the start view, the
/// character's stats, the armour, a one- or two-handed weapon, the shield.
/// </summary>
public class ArmoryMenuCameraController : MonoBehaviour
{
	public static ArmoryMenuCameraController Instance { get; private set; }

	[SerializeField] private Transform startView;
	[SerializeField] private Transform charStatView;
	[SerializeField] private Transform armorView;
	[SerializeField] private Transform oneHandWeaponView;
	[SerializeField] private Transform twoHandWeaponView;
	[SerializeField] private Transform shieldView;

	public Transform CurrentView { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void OnStartCamera() { MoveTo(startView); }
	public void OnCharStatMenu() { MoveTo(charStatView); }
	public void OnArmorCamera() { MoveTo(armorView); }
	public void OnOneHandWeaponCamera() { MoveTo(oneHandWeaponView); }
	public void OnTwoHandWeaponCamera() { MoveTo(twoHandWeaponView); }
	public void OnShieldCamera() { MoveTo(shieldView); }

	private void MoveTo(Transform view)
	{
		CurrentView = view;
		if (view == null)
			return;
		transform.position = view.position;
		transform.rotation = view.rotation;
	}
}
