using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject
{
	/// <summary>
	/// A scene object that takes part in the fight: a fighter or an object lying in the arena.
	/// </summary>
	public class InteractiveObject : MonoBehaviour
	{
		private static readonly List<InteractiveObject> All = new List<InteractiveObject>();

		public Transform ObjTransform
		{
			get { return transform; }
		}

		public static InteractiveObject Get(Transform objTransform)
		{
			return objTransform == null ? null : objTransform.GetComponent<InteractiveObject>();
		}

		public static IEnumerable<InteractiveObject> GetAll()
		{
			All.RemoveAll(o => o == null);
			return All.ToList();
		}

		protected virtual void Awake()
		{
			All.Add(this);
		}

		protected virtual void OnDestroy()
		{
			All.Remove(this);
		}
	}
}
