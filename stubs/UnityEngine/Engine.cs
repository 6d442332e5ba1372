// Stand-in for the Unity engine: the player loop. Messages are found by name (private ones too),
// Invoke runs on scaled time, coroutines resume each frame, Destroy and scene loads take effect at
// the end of the frame. Time moves only when the host runs a frame (EngineHost.RunFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<GameObject> dontDestroy = new HashSet<GameObject>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Tuple<Object, float>> pendingDestroy = new List<Tuple<Object, float>>();
		private static readonly List<Action> posted = new List<Action>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		// Stand-ins in this assembly run their per-frame work (tweens, server replies) here.
		internal static event Action Tick;
		internal static event Action Resetting;

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();
		}

		// Runs an action on a later frame, never inside the call that posts it.
		internal static void Post(Action action)
		{
			posted.Add(action);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = type.FullName + "::" + name;
			if (methodCache.TryGetValue(key, out var cached))
				return cached;
			MethodInfo found = null;
			for (var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			methodCache[key] = found;
			return found;
		}

		internal static void SendMessage(object target, string name, object arg = null)
		{
			var m = FindMethod(target.GetType(), name);
			if (m == null)
				return;
			var ps = m.GetParameters();
			try
			{
				var result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
				// Only Start may be a coroutine here; Unity also runs coroutines returned by
				// collision and trigger messages.
				if (result is IEnumerator routine && target is MonoBehaviour mb && name == "Start")
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		// Awake once, then OnEnable/OnDisable as the component's live state changes.
		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b))
				return;
			if (!b.awoken && c.gameObject.IsLive)
			{
				b.awoken = true;
				SendMessage(b, "Awake");
			}
			Refresh(b);
		}

		internal static void Refresh(Behaviour b)
		{
			var shouldBeLive = b.awoken && b.enabledValue && !b.destroyed && b.gameObject.IsLive;
			if (shouldBeLive == b.live)
				return;
			b.live = shouldBeLive;
			SendMessage(b, shouldBeLive ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			var active = go.IsLive;
			foreach (var c in go.components.ToList())
			{
				if (go.destroyed)
					return;
				if (active)
					Wake(c);
				else if (c is Behaviour b)
				{
					Refresh(b);
					if (c is MonoBehaviour mb && !go.activeInHierarchy)
						StopCoroutines(mb);
				}
			}
			foreach (var child in go.transform.children.ToList())
				RefreshHierarchy(child.gameObject);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var c in coroutines)
				if (c.owner == owner)
					c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroy.Add(Tuple.Create(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				var all = go.GetComponentsInChildren<Component>(true);
				foreach (var b in all.OfType<Behaviour>())
					if (b.live)
					{
						b.live = false;
						SendMessage(b, "OnDisable");
					}
				foreach (var b in all.OfType<Behaviour>())
					if (b.awoken)
						SendMessage(b, "OnDestroy");
				foreach (var t in go.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.destroyed = true;
					foreach (var c in t.gameObject.components)
						c.destroyed = true;
					objects.Remove(t.gameObject);
					dontDestroy.Remove(t.gameObject);
				}
				go.transform.parentValue?.children.Remove(go.transform);
				go.transform.parentValue = null;
			}
			else if (obj is Transform t)
				DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is Behaviour b)
				{
					if (b.live)
					{
						b.live = false;
						SendMessage(b, "OnDisable");
					}
					if (b.awoken)
						SendMessage(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				SendMessage(obj, "OnDestroy");
				obj.destroyed = true;
			}
			invokes.RemoveAll(i => i.target.destroyed);
			foreach (var co in coroutines)
				if (co.owner.destroyed)
					co.done = true;
		}

		// One frame of the player loop.
		internal static void RunFrame(float dt)
		{
			Time.Advance(dt);

			StartPending();
			while (Time.TakeFixedStep())
				ForEachLive("FixedUpdate");
			Time.EndFixedSteps();
			StartPending();
			ForEachLive("Update");
			RunInvokes();
			RunCoroutines(false);
			var toRun = posted.ToList();
			posted.Clear();
			foreach (var a in toRun)
				Guard(a);
			Guard(() => Tick?.Invoke());
			ForEachLive("LateUpdate");
			RunCoroutines(true);

			foreach (var p in pendingDestroy.ToList())
				if (p.Item2 <= Time.time)
				{
					pendingDestroy.Remove(p);
					DestroyNow(p.Item1);
				}
			coroutines.RemoveAll(c => c.done);
			SceneManagement.SceneManager.EndOfFrame();
			Input.EndFrame();
		}

		private static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToList())
				if (!go.destroyed)
					foreach (var c in go.components)
						if (c is MonoBehaviour mb && mb.live)
							list.Add(mb);
			return list;
		}

		private static void StartPending()
		{
			// At most ten passes. If each Start keeps enabling further behaviours, those left over
			// start on the next frame.
			for (var pass = 0; pass < 10; pass++)
			{
				var pending = LiveBehaviours().Where(b => !b.started).ToList();
				if (pending.Count == 0)
					return;
				foreach (var b in pending)
					if (b.live && !b.started)
					{
						b.started = true;
						SendMessage(b, "Start");
					}
			}
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (var b in LiveBehaviours())
				if (b.live)
					SendMessage(b, message, arg);
		}

		private static void ForEachLive(string message)
		{
			foreach (var b in LiveBehaviours())
				if (b.live && b.started)
					SendMessage(b, message);
		}

		private static void RunInvokes()
		{
			foreach (var i in invokes.OrderBy(i => i.time).ToList())
			{
				if (!invokes.Contains(i) || i.time > Time.time)
					continue;
				if (i.repeat > 0)
					i.time += i.repeat;
				else
					invokes.Remove(i);
				var m = FindMethod(i.target.GetType(), i.method);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else
					SendMessage(i.target, i.method);
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done || (c.waitingFor is WaitForEndOfFrame) != endOfFrame)
					continue;
				if (!endOfFrame && c.steppedInFrame == Time.frameCount)
					continue;
				if (c.waitingFor is WaitForSeconds w && Time.time < w.seconds)
					continue;
				if (c.waitingFor is Coroutine other && !other.done)
					continue;
				c.waitingFor = null;
				Step(c);
			}
		}

		// Advances a coroutine to its next yield; nested enumerators run inside it.
		internal static void Step(Coroutine c)
		{
			c.steppedInFrame = Time.frameCount;
			while (!c.done && c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					if (nested is CustomYieldInstruction)
					{
						if (!nested.MoveNext())
						{
							c.stack.Pop();
							continue;
						}
						return;
					}
					continue;
				}
				if (y is WaitForSeconds w)
					c.waitingFor = new WaitForSeconds(Time.time + w.seconds);
				else
					c.waitingFor = y;
				return;
			}
			c.done = true;
		}

		internal static void Reset()
		{
			Resetting?.Invoke();
			foreach (var go in objects.ToList())
				if (go.transform.parent == null && !go.destroyed)
					DestroyNow(go);
			objects.Clear();
			dontDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			posted.Clear();
		}
	}
}
