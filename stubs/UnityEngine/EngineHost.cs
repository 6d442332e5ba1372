// The host side of the engine stand-in (not a Unity API): what the Unity player does around the
// scripts. It runs frames, sets the input of the next frame and the device state, registers the
// prefabs that Resources.Load returns, and clicks UI elements.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		public static readonly List<Tuple<LogType, string>> Logs = new List<Tuple<LogType, string>>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; set; }

		// Build settings: scene names by build index.
		public static readonly List<string> SceneNames = new List<string>();

		public static IEnumerable<string> Errors
		{
			get { return Logs.Where(l => l.Item1 == LogType.Error || l.Item1 == LogType.Exception).Select(l => l.Item2); }
		}

		public static void RunFrame(float deltaTime = 1f / 30f)
		{
			Engine.RunFrame(deltaTime);
		}

		public static void RunFrames(int count, float deltaTime = 1f / 30f)
		{
			for (var i = 0; i < count; i++)
				Engine.RunFrame(deltaTime);
		}

		// Runs frames of the given step until the unscaled clock has moved by the given seconds.
		public static void RunSeconds(float seconds, float deltaTime = 1f / 30f)
		{
			var end = Time.unscaledTime + seconds - deltaTime / 2;
			while (Time.unscaledTime < end)
				Engine.RunFrame(deltaTime);
		}

		// Runs frames until the condition holds; false when it did not within the limit.
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000, float deltaTime = 1f / 30f)
		{
			for (var i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Engine.RunFrame(deltaTime);
			}
			return condition();
		}

		public static void PressKey(KeyCode key)
		{
			Input.keysDown.Add(key);
		}

		public static void PressMouse(int button, Vector3 position)
		{
			Input.mouseDown.Add(button);
			Input.mousePosition = position;
		}

		public static void SetAxis(string name, float value)
		{
			Input.axes[name] = value;
		}

		public static void SetInternet(bool reachable)
		{
			Application.internetReachability = reachable
				? NetworkReachability.ReachableViaLocalAreaNetwork
				: NetworkReachability.NotReachable;
		}

		// The app going to the background (true) or coming back (false): OnApplicationPause.
		public static void SetPaused(bool paused)
		{
			Engine.Broadcast("OnApplicationPause", paused);
		}

		public static void SetFocus(bool focused)
		{
			Engine.Broadcast("OnApplicationFocus", focused);
		}

		// A prefab is an asset: it and its children get no lifecycle messages until instantiated.
		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		public static void RegisterPrefab(string resourcesPath, Object prefab)
		{
			prefabs[resourcesPath.Replace('\\', '/')] = prefab;
		}

		// Inspector wiring: the event calls the target's method with fixed arguments.
		public static void Wire(Events.UnityEventBase unityEvent, Object target, string method, params object[] arguments)
		{
			var info = target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
				.First(m => m.Name == method && m.GetParameters().Length == arguments.Length);
			unityEvent.persistent.Add(Tuple.Create(target, info, arguments));
		}

		// A click: the button's onClick when it is interactable, then the pointer going down, up
		// and clicking.
		public static void Click(GameObject target)
		{
			var button = target.GetComponent<Button>();
			if (button != null && button.IsInteractable() && button.isActiveAndEnabled)
				button.onClick.Invoke();
			Press(target);
			Release(target);
			var data = new PointerEventData(EventSystem.current);
			foreach (var h in target.GetComponents<IPointerClickHandler>())
				h.OnPointerClick(data);
			foreach (var t in target.GetComponents<EventTrigger>())
				t.Fire(EventTriggerType.PointerClick, data);
		}

		// The pointer going down on the target and staying there until Release.
		public static void Press(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current);
			foreach (var h in target.GetComponents<IPointerDownHandler>())
				h.OnPointerDown(data);
			foreach (var t in target.GetComponents<EventTrigger>())
				t.Fire(EventTriggerType.PointerDown, data);
		}

		public static void Release(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current);
			foreach (var h in target.GetComponents<IPointerUpHandler>())
				h.OnPointerUp(data);
			foreach (var t in target.GetComponents<EventTrigger>())
				t.Fire(EventTriggerType.PointerUp, data);
		}

		public static void Click(Component target)
		{
			Click(target.gameObject);
		}

		// Tears the running game down as a quit does: every object, invoke, coroutine and the clock.
		// Files and PlayerPrefs stay; the game's own statics are the caller's.
		public static void Reset()
		{
			Engine.Reset();
			SceneManagement.SceneManager.Reset();
			Time.Reset();
			Input.keysDown.Clear();
			Input.keysHeld.Clear();
			Input.mouseDown.Clear();
			Input.axes.Clear();
			prefabs.Clear();
			Logs.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
		}
	}
}
