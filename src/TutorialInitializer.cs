using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle tutorial's object in the scene: the controls its hints point at. It is hidden while
/// the revive dialog is open.
/// </summary>
public class TutorialInitializer : MonoBehaviour
{
	public GameObject MoveJoystick;
	public Button AttackButton;
}
