using System.Linq;
using TPC_Controller.AI;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace AdapterRPGtoTPC
{
	/// <summary>
	/// The AI of a fighter the player does not control: it goes for the nearest hostile fighter
	/// still standing and attacks it, as its character's AI level mask allows.
	/// </summary>
	public class AICharacterAdapter : MonoBehaviour
	{
		private AIController _controller;

		private void Update()
		{
			var human = GetComponent<Human>();
			if (_controller == null)
				_controller = new AIController(human);
			var target = InteractiveObject.GetAll().OfType<Human>()
				.Where(h => human.IsHostile(h) && !h.Lying)
				.OrderBy(h => Vector3.Distance(h.ObjTransform.position, human.ObjTransform.position))
				.FirstOrDefault();
			var job = _controller.ActiveJob as AttackAIJob;
			if (target == null)
				_controller.ActiveJob = null;
			else if (job == null || job.Target != target.ObjTransform)
				_controller.ActiveJob = new AttackAIJob(human.Character.AILevelMask) { Target = target.ObjTransform };
			_controller.Update(Time.deltaTime);
		}

		private void OnDisable()
		{
			if (_controller != null)
				_controller.ActiveJob = null;
			var human = GetComponent<Human>();
			if (human != null)
				AIJob.Halt(human);
		}
	}
}
