// Stand-in for the Unity engine's runtime services: Time, Debug, Input, Application, PlayerPrefs,
// SystemInfo, QualitySettings, Social and RemoteSettings. Device values are plain settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static float levelLoadTime;
		private static float _fixedAccumulator;
		private static float _frameDeltaTime;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			unscaledTime += dt;
			// realtimeSinceStartup grows only by the step the host passes, unlike Unity, where it
			// follows the wall clock.
			realtimeSinceStartup += dt;
			time += deltaTime;
			_fixedAccumulator += deltaTime;
			_frameDeltaTime = deltaTime;
		}

		// FixedUpdate runs once per fixedDeltaTime of scaled time, so a frame may hold none or several;
		// inside it deltaTime is fixedDeltaTime, as in Unity.
		internal static bool TakeFixedStep()
		{
			if (_fixedAccumulator < fixedDeltaTime)
				return false;
			_fixedAccumulator -= fixedDeltaTime;
			deltaTime = fixedDeltaTime;
			return true;
		}

		internal static void EndFixedSteps()
		{
			deltaTime = _frameDeltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = _fixedAccumulator = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		/// <summary>
		/// Both draw nothing in this stub, while in Unity the line shows in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		private static void Write(LogType type, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			EngineHost.Logs.Add(Tuple.Create(type, text));
			if (type == LogType.Error || type == LogType.Exception)
				Console.Error.WriteLine("[" + type + "] " + text);
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		internal static readonly HashSet<int> mouseDown = new HashSet<int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		/// <summary>
		/// This reads the same set as GetMouseButtonDown, and EndFrame empties that set, so a held
		/// button reads false after its first frame. In Unity it stays true while the button is
		/// held.
		/// </summary>
		public static bool GetMouseButton(int button) { return mouseDown.Contains(button); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown.Count > 0; } }
		public static bool anyKey { get { return anyKeyDown || keysHeld.Count > 0; } }
		public static int touchCount { get { return 0; } }

		public static float GetAxis(string axisName)
		{
			// An axis the host never set reads 0 here, while Unity throws ArgumentException for an
			// axis not set up in the Input Manager.
			return axes.TryGetValue(axisName, out var v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			// This gives the same value as GetAxis, with no raw -1, 0 or 1 as Unity gives for
			// keys.
			return GetAxis(axisName);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			mouseDown.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		// Tests point this at a fresh folder through the environment variable.
		public const string DataPathVariable = "GAME_PERSISTENT_DATA_PATH";

		public static string persistentDataPath
		{
			get
			{
				// The path comes from the environment variable or from a folder under the system
				// temp path, and it is created on every read. Unity uses a fixed folder for each
				// app.
				var path = Environment.GetEnvironmentVariable(DataPathVariable);
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "game-persistent-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string version { get; set; } = "1.0.0";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string identifier { get; set; } = "com.example.game";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static void OpenURL(string url)
		{
			// The URL is only recorded and logged, and no browser opens as it does in Unity.
			EngineHost.OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		German = 15,
		Russian = 30
	}

	// PlayerPrefs are written through to a file under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;
		private static string _loadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				var file = FilePath;
				if (_values == null || _loadedFrom != file)
				{
					_loadedFrom = file;
					_values = File.Exists(file)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
						: new Dictionary<string, object>();
				}
				return _values;
			}
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			// Every change is written to the file at once, while Unity keeps changes in memory
			// until Save or quit.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out var v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "device-0001";
		public static int systemMemorySize { get; set; } = 3072;
		public static int processorCount { get; set; } = 8;
		public static string deviceModel { get; set; } = "Test Device";
		public static string operatingSystem { get; set; } = "Android OS 12";
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 400;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		private static int _level = 2;

		public static string[] names { get; set; } = { "Low", "Medium", "High", "Ultra" };

		public static int GetQualityLevel()
		{
			return _level;
		}

		public static void SetQualityLevel(int index)
		{
			_level = Mathf.Clamp(index, 0, names.Length - 1);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			// applyExpensiveChanges is ignored in this stub.
			SetQualityLevel(index);
		}

		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
	}

	// Remote config stand-in: every value is the default the caller passes.
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();

		public static event UpdatedEventHandler Updated;

		public static void ForceUpdate()
		{
			Engine.Post(() => Updated?.Invoke());
		}

		public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return defaultValue; }
		public static bool GetBool(string key, bool defaultValue = false) { return defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return defaultValue; }
	}

	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	// No game service is signed in; the local user is a fixed offline player.
	internal sealed class LocalUser : ILocalUser
	{
		public string userName { get { return "LocalPlayer"; } }
		public string id { get { return "G:0000000001"; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			Engine.Post(() => callback(false));
		}
	}
}
