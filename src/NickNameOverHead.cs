/*
 * Keeps a nickname label above a character and turned to the camera's view direction. The label is
 * updated every physics step and hidden when the character is gone or dead, or when no main camera
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickNameOverHead : MonoBehaviour
{
    [SerializeField]
    private Vector3 offset;
    [SerializeField]
    private Text nickText;
    private Camera mainCamera;
    private DZ_RPG_Engine.HumanCharacter human;

    public void Init(DZ_RPG_Engine.HumanCharacter human)
    {
        this.human = human;
        mainCamera = Camera.main;
        nickText.text = human.Name;
        // Called directly so the label is placed and shown at once instead of at the next physics
        // step.
        FixedUpdate();        
    }

    private void FixedUpdate()
    {
        if (human == null || mainCamera == null || human.CurrentHealth <= 0)
        {
            nickText.gameObject.SetActive(false);
            return;
        }
        nickText.gameObject.SetActive(true);
        UpdatePosition();
        UpdateRotation();
    }

    private void UpdatePosition()
    {        
        var newPos = AdapterRPGtoTPC.RPGGOTransformsManager.GetTransform(human).position +  offset;          
        transform.position = newPos;
    }

    private void UpdateRotation()
    {        
        var newForward = mainCamera.transform.forward;          
        // Copying the camera's forward makes the text face the same way as the view, not toward
        // the camera's position.
        transform.forward = newForward;
    }
}
