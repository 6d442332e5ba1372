// Stand-in for Unity Standard Assets' CrossPlatformInputManager: axes are read from
// UnityEngine.Input, which the host sets through EngineHost.SetAxis.
namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name)
		{
			return UnityEngine.Input.GetAxis(name);
		}
	}
}
