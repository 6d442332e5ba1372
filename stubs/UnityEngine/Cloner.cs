// Stand-in for the Unity engine: Instantiate. A GameObject is cloned with its children and
// components; serialized field values are copied (the engine's own components copy all their
// state), and references to objects inside the cloned hierarchy point at the clones. Listeners
// added in code stay: those of a cloned object call its clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var rootClone = CloneHierarchy(sourceRoot.transform, map);
			rootClone.name = sourceRoot.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, pair.Value, map);

			var t = rootClone.transform;
			if (placement != null)
			{
				t.SetParent(parent, false);
				t.position = placement.Item1;
				t.rotation = placement.Item2;
			}
			else if (parent != null)
			{
				t.SetParent(parent, false);
				if (worldPositionStays)
				{
					t.position = sourceRoot.transform.position;
					t.rotation = sourceRoot.transform.rotation;
				}
			}
			rootClone.activeSelfValue = sourceRoot.activeSelfValue;
			Engine.RefreshHierarchy(rootClone);
			return (Object)map[original];
		}

		private static GameObject CloneHierarchy(Transform source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			// Components are added while inactive, so no message runs before all fields are copied.
			go.activeSelfValue = false;
			go.tag = source.gameObject.tag;
			go.layer = source.gameObject.layer;
			if (source is RectTransform)
				go.transform.BecomeRect();
			map[source.gameObject] = go;
			map[source] = go.transform;
			CopyFields(source, go.transform, map);
			foreach (var c in source.gameObject.components.Skip(1))
			{
				var clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.go = go;
				if (c is Behaviour b)
					((Behaviour)clone).enabledValue = b.enabledValue;
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (var child in source.children)
			{
				var childClone = CloneHierarchy(child, map);
				childClone.transform.parentValue = go.transform;
				go.transform.children.Add(childClone.transform);
				childClone.activeSelfValue = child.gameObject.activeSelfValue;
			}
			return go;
		}

		private static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		private static IEnumerable<FieldInfo> FieldsToCopy(Type type)
		{
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
				&& t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Transform) && (f.Name == "parentValue" || f.Name == "children"))
						continue;
					if (IsEngineType(t) ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : JsonUtility.IsSerializedField(f))
						yield return f;
				}
			}
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (var f in FieldsToCopy(source.GetType()))
			{
				var value = f.GetValue(source);
				if (value is UnityEventBase ev)
				{
					var targetEvent = (UnityEventBase)f.GetValue(target);
					if (targetEvent != null)
						foreach (var call in ev.persistent)
							targetEvent.persistent.Add(Tuple.Create((Object)(map.TryGetValue(call.Item1, out var t) ? t : call.Item1), call.Item2, call.Item3));
					// Here listeners added in code carry over to the clone, unlike Unity, which
					// copies only persistent listeners, so that a clone there starts without those
					// added by AddListener.
					if (targetEvent != null)
						foreach (var call in ev.Calls)
							if (call.Target is Object o && map.TryGetValue(o, out var clonedTarget))
								targetEvent.Calls.Add(Delegate.CreateDelegate(call.GetType(), clonedTarget, call.Method));
							else if (!(call.Target is Object))
								targetEvent.Calls.Add(call);
					continue;
				}
				var copy = CopyValue(value, f.FieldType, map, IsEngineType(f.DeclaringType));
				if (copy != Skip)
					f.SetValue(target, copy);
			}
		}

		private static object CopyValue(object value, Type declared, Dictionary<object, object> map, bool engine)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			if (value is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			var type = value.GetType();
			if (type.IsValueType)
				return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (var i = 0; i < array.Length; i++)
					copy.SetValue(Unskip(CopyValue(array.GetValue(i), type.GetElementType(), map, engine)), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list)
					copy.Add(Unskip(CopyValue(item, type.GetGenericArguments()[0], map, engine)));
				return copy;
			}
			if (value is IDictionary dict)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in dict)
					copy[e.Key] = e.Value;
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false))
			{
				var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			// Unity does not serialize other types: the clone keeps its own initial value.
			return engine ? value : Skip;
		}

		private static readonly object Skip = new object();

		private static object Unskip(object value)
		{
			return value == Skip ? null : value;
		}
	}
}
