using UnityEngine;

/// <summary>
/// Switches the armory camera to its start view when this object first becomes active.
/// </summary>
public class SetCameraMenuMode : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        ArmoryMenuCameraController.Instance.OnStartCamera();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
