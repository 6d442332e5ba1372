using UnityEngine;

namespace BattleGenerator
{
	/// <summary>
	/// Measures the frame rate of the battle it is in: the average, and the lowest over any whole
	/// second. Availible once a second has been measured.
	/// </summary>
	public class FpsWatcher : MonoBehaviour
	{
		private float _time;
		private int _frames;
		private float _secondTime;
		private int _secondFrames;

		public static bool Availible { get; private set; }
		public static float SecondMinFps { get; private set; }
		public static float AverageFps { get; private set; }

		private void OnEnable()
		{
			Availible = false;
			SecondMinFps = float.MaxValue;
			AverageFps = 0;
			_time = _secondTime = 0;
			_frames = _secondFrames = 0;
		}

		private void Update()
		{
			var dt = Time.unscaledDeltaTime;
			_time += dt;
			_frames++;
			_secondTime += dt;
			_secondFrames++;
			AverageFps = _frames / _time;
			if (_secondTime >= 1f)
			{
				SecondMinFps = Mathf.Min(SecondMinFps, _secondFrames / _secondTime);
				_secondTime = 0;
				_secondFrames = 0;
				Availible = true;
			}
		}
	}
}
