using System.Collections.Generic;
using System.Linq;
using DZ_RPG_Engine;
using UnityEngine;

namespace AdapterRPGtoTPC
{
	/// <summary>
	/// Which scene object shows which RPG object. Objects whose scene object is gone drop out.
	/// </summary>
	public static class RPGGOTransformsManager
	{
		private static readonly Dictionary<RPGGameObject, Transform> Transforms = new Dictionary<RPGGameObject, Transform>();

		public static void Register(RPGGameObject rpgObject, Transform objTransform)
		{
			Transforms[rpgObject] = objTransform;
		}

		public static Transform GetTransform(RPGGameObject rpgObject)
		{
			Transform objTransform;
			if (rpgObject == null || !Transforms.TryGetValue(rpgObject, out objTransform))
				return null;
			if (objTransform == null)
				Transforms.Remove(rpgObject);
			return objTransform;
		}

		public static RPGGameObject GetRPGGO(Transform objTransform)
		{
			return Transforms.FirstOrDefault(p => p.Value == objTransform && objTransform != null).Key;
		}

		public static IEnumerable<RPGGameObject> GetAllRPG()
		{
			foreach (var gone in Transforms.Where(p => p.Value == null).Select(p => p.Key).ToList())
				Transforms.Remove(gone);
			return Transforms.Keys.ToList();
		}
	}
}
