using System.Collections.Generic;
using UnityEngine;

namespace DZTimeScale
{
	/// <summary>
	/// A wish to slow the game down to TimeScale while it is added to the manager.
	/// </summary>
	public class TimeScaleLimit
	{
		public TimeScaleLimit(float timeScale)
		{
			TimeScale = timeScale;
		}

		public float TimeScale { get; private set; }
	}

	/// <summary>
	/// The game runs at the slowest of the limits added, or at full speed without any.
	/// </summary>
	public static class TimeScaleManager
	{
		private static readonly List<TimeScaleLimit> Limits = new List<TimeScaleLimit>();

		public static void Add(TimeScaleLimit limit)
		{
			if (limit != null && !Limits.Contains(limit))
				Limits.Add(limit);
			Apply();
		}

		// A limit that was never added, or none at all, changes nothing.
		public static void Remove(TimeScaleLimit limit)
		{
			Limits.Remove(limit);
			Apply();
		}

		private static void Apply()
		{
			var scale = 1f;
			foreach (var limit in Limits)
				scale = Mathf.Min(scale, limit.TimeScale);
			Time.timeScale = scale;
		}
	}

	/// <summary>
	/// Holds a time-scale limit while enabled.
	/// </summary>
	public class TimeScaleLimitContainer : MonoBehaviour
	{
		[SerializeField] private float _timeScale = 0.1f;
		private TimeScaleLimit _limit;

		private void OnEnable()
		{
			_limit = new TimeScaleLimit(_timeScale);
			TimeScaleManager.Add(_limit);
		}

		private void OnDisable()
		{
			TimeScaleManager.Remove(_limit);
		}
	}
}
