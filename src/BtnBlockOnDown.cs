using TPC_Controller;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The block button: the player's fighter guards while it is held, unless disableBlock.
/// </summary>
public class BtnBlockOnDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool disableBlock;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!disableBlock && TPCStaticActionListner.TPCHuman != null)
			TPCStaticActionListner.TPCHuman.BlockHeld = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (TPCStaticActionListner.TPCHuman != null)
			TPCStaticActionListner.TPCHuman.BlockHeld = false;
	}
}
