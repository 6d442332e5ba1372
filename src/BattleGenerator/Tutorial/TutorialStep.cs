using UnityEngine;

namespace BattleGenerator.Tutorial
{
	/// <summary>
	/// A step of the older battle tutorial, a component in the battle scene: it starts with the
	/// scene, is updated every frame while it runs and ends when it calls StepCompleted.
	/// </summary>
	public abstract class TutorialStep : MonoBehaviour
	{
		private bool _running;

		protected virtual void OnStepStart()
		{
		}

		protected virtual void OnStepUpdate(float deltaTime)
		{
		}

		protected virtual void OnStepFinished()
		{
		}

		private void Start()
		{
			_running = true;
			OnStepStart();
		}

		private void Update()
		{
			if (_running)
				OnStepUpdate(Time.deltaTime);
		}

		protected void StepCompleted()
		{
			if (!_running)
				return;
			_running = false;
			OnStepFinished();
		}
	}
}
