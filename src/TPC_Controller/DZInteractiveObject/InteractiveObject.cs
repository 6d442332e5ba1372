using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject
{
	/// <summary>
	/// A scene object that takes part in the fight: a fighter or an object lying in the arena.
	/// ActiveInteractions are those going on with it, whether it acts or is acted on.
	/// </summary>
	public class InteractiveObject : MonoBehaviour
	{
		private static readonly List<InteractiveObject> All = new List<InteractiveObject>();
		private readonly List<Interaction> _activeInteractions = new List<Interaction>();

		public Transform ObjTransform
		{
			get { return transform; }
		}

		public IEnumerable<Interaction> ActiveInteractions
		{
			get { return _activeInteractions.ToList(); }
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

		internal void AddActiveInteraction(Interaction interaction)
		{
			if (_activeInteractions.Contains(interaction))
				return;
			_activeInteractions.Add(interaction);
			OnInteractionAdded(interaction);
		}

		internal void RemoveActiveInteraction(Interaction interaction)
		{
			_activeInteractions.Remove(interaction);
		}

		protected virtual void OnInteractionAdded(Interaction interaction)
		{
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
