using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// Turns the fight camera around its target with the horizontal look axis; Sensitivity (saved
	/// by the settings as "_sensitivity") scales the turn.
	/// </summary>
	public class CameraTurner : MonoBehaviour
	{
		[SerializeField] private Transform target;
		[SerializeField] private float degreesPerSecond = 120f;

		public float Sensitivity { get; set; } = 1f;

		private void Awake()
		{
			Sensitivity = PlayerPrefs.GetFloat("_sensitivity", 1);
		}

		private void LateUpdate()
		{
			var turn = Input.GetAxis("Mouse X") * degreesPerSecond * Sensitivity * Time.deltaTime;
			if (target != null && turn != 0)
				transform.RotateAround(target.position, Vector3.up, turn);
		}
	}
}
