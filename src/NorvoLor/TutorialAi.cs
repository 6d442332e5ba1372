using TPC_Controller.AI;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace NorvoLor
{
	/// <summary>
	/// Drives the tutorial fight's opponent with the job the tutorial steps give it; without a job
	/// it stands still.
	/// </summary>
	public class TutorialAi : MonoBehaviour
	{
		public AIController _aiController;

		private void Awake()
		{
			_aiController = new AIController(GetComponent<Human>());
		}

		private void Update()
		{
			_aiController.Update(Time.deltaTime);
		}
	}
}
