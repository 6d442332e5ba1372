// Stand-in for the RSG promise library's PromiseTimer: a WaitFor promise resolves once the time
// given to Update since the call has added up to its seconds. Nothing advances it but Update.
using System.Collections.Generic;

namespace RSG
{
	public class PromiseTimer
	{
		private sealed class Wait
		{
			public double elapsed;
			public float seconds;
			public Promise promise;
		}

		private readonly List<Wait> waits = new List<Wait>();

		public IPromise WaitFor(float seconds)
		{
			var wait = new Wait { seconds = seconds, promise = new Promise() };
			waits.Add(wait);
			return wait.promise;
		}

		public void Update(float deltaTime)
		{
			foreach (var wait in waits.ToArray())
			{
				wait.elapsed += deltaTime;
				// A small tolerance, so that steps summing to the seconds count in spite of float rounding.
				if (wait.elapsed + 1e-5 >= wait.seconds)
				{
					waits.Remove(wait);
					wait.promise.Resolve();
				}
			}
		}
	}
}
