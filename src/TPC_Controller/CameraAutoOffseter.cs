using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// Keeps the fight camera behind and above its target; the saved "_cameraAngle" (0 to 1) sets
	/// how steeply it looks down.
	/// </summary>
	public class CameraAutoOffseter : MonoBehaviour
	{
		[SerializeField] private Transform target;
		[SerializeField] private float distance = 6f;
		[SerializeField] private float minAngle = 10f;
		[SerializeField] private float maxAngle = 50f;

		public Vector3 Offset { get; private set; }

		private void Awake()
		{
			RepositionOffsets();
		}

		public void RepositionOffsets()
		{
			var angle = Mathf.Lerp(minAngle, maxAngle, PlayerPrefs.GetFloat("_cameraAngle", 1));
			Offset = Quaternion.Euler(angle, 0, 0) * (Vector3.back * distance);
		}

		private void LateUpdate()
		{
			if (target == null)
				return;
			transform.position = target.position + target.rotation * Offset;
			transform.LookAt(target);
		}
	}
}
