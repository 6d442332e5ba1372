// Stand-in for the DOTween plug-in: the game only imports the namespace DG.Tweening and calls nothing
// in it, so a placeholder type makes the namespace exist.
namespace DG.Tweening
{
	internal static class NamespacePlaceholder
	{
	}
}
