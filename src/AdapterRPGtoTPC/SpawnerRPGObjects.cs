using DZ_RPG_Engine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace AdapterRPGtoTPC
{
	/// <summary>
	/// Puts RPG objects into the scene from the models under Resources/RPG: a fighter is a root
	/// holding its "Character" (the object the fight knows it by); what it carries hangs from the
	/// character. A missing model is an empty object. A fighter is driven by the player's controls
	/// or, for any other, by the AI.
	/// </summary>
	public static class SpawnerRPGObjects
	{
		public static InteractiveObject Spawn(RPGGameObject rpgObject)
		{
			var human = rpgObject as HumanCharacter;
			if (human == null)
				return SpawnItem(rpgObject, null);

			var root = Model("RPG/Human", human.Name ?? "Human");
			root.transform.position = human.Position;
			root.transform.rotation = human.Orientation;
			var character = root.transform.Find("Character") ?? new GameObject("Character").transform;
			character.SetParent(root.transform, false);
			character.gameObject.AddComponent<HumanAdapter>().HumanRPGObject = human;
			var interactive = character.gameObject.AddComponent<Human>();
			if (human.ControlledByPlayer)
				TPCStaticActionListner.TPCHuman = interactive;
			else
				character.gameObject.AddComponent<AICharacterAdapter>();
			RPGGOTransformsManager.Register(human, character);
			Dress(human);
			return interactive;
		}

		/// <summary>
		/// Shows on the fighter's scene object what it carries now, replacing what it showed.
		/// </summary>
		public static void Dress(HumanCharacter human)
		{
			var character = RPGGOTransformsManager.GetTransform(human);
			if (character == null)
				return;
			foreach (Transform child in character)
				if (RPGGOTransformsManager.GetRPGGO(child) != null)
					Object.Destroy(child.gameObject);
			var helmet = character.GetComponentInChildren<HelmetController>();
			if (helmet != null && helmet.CurrentHelmet != null)
				Object.Destroy(helmet.CurrentHelmet);
			foreach (var carred in human.ClosedOnHuman.AllCarringObjects)
			{
				var item = SpawnItem(carred.CarredRPGGameObject, character);
				if (carred.CarredRPGGameObject is ClothArmor && helmet != null)
				{
					helmet.CurrentHelmet = Model("RPG/Helmet", "Helmet");
					helmet.CurrentHelmet.transform.SetParent(item.ObjTransform, false);
				}
			}
		}

		private static InteractiveObject SpawnItem(RPGGameObject rpgObject, Transform carrier)
		{
			var path = rpgObject is ClothArmor ? "RPG/Cloth" : "RPG/Weapon";
			var item = Model(path, rpgObject.GetType().Name);
			if (carrier != null)
				item.transform.SetParent(carrier, false);
			else
			{
				item.transform.position = rpgObject.Position;
				item.transform.rotation = rpgObject.Orientation;
			}
			RPGGOTransformsManager.Register(rpgObject, item.transform);
			return item.AddComponent<InteractiveObject>();
		}

		private static GameObject Model(string path, string name)
		{
			var prefab = Resources.Load<GameObject>(path);
			return prefab != null ? Object.Instantiate(prefab) : new GameObject(name);
		}
	}
}
