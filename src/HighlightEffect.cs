/// <summary>
/// The glow of the element a tutorial step points at: the element blinks from StartHighlight to
/// StopHighlight.
/// </summary>
public class HighlightEffect : ButtonFlasher
{
	public void StartHighlight()
	{
		FlashEnable();
	}

	public void StopHighlight()
	{
		FlashDisable();
	}
}
