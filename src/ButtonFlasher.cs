using UnityEngine;

/// <summary>
/// Makes a button blink to draw the player's eye: its highlight fades in and out until disabled.
/// </summary>
public class ButtonFlasher : MonoBehaviour
{
	[SerializeField] private CanvasGroup highlight;
	[SerializeField] private float period = 0.6f;

	public bool Flashing { get; private set; }

	public void FlashEnable()
	{
		if (Flashing)
			return;
		Flashing = true;
		highlight.gameObject.SetActive(true);
		LeanTween.value(highlight.gameObject, a => highlight.alpha = a, 0f, 1f, period).setLoopPingPong().setIgnoreTimeScale(true);
	}

	public void FlashDisable()
	{
		Flashing = false;
		LeanTween.cancel(highlight.gameObject);
		highlight.gameObject.SetActive(false);
	}
}
