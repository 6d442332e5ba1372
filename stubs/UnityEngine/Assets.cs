// Stand-in for the Unity engine's assets: Resources.Load, JsonUtility (Unity's field rules, handed
// on to Newtonsoft.Json), blank sprites and textures, and scene loading.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Serves assets from prefabs the host has registered and from JSON files under the app's
	/// Resources folder: Resources builds ScriptableObjects and TextAssets from those files,
	/// JsonUtility fills objects through Newtonsoft.Json with a resolver that applies Unity's field
	/// rules, sprites and textures are blank placeholders, and a requested scene load waits in
	/// SceneManager until EndOfFrame.
	/// </summary>
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	// Art is not part of the stand-in: every sprite is a blank placeholder that keeps its name.
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; } = new Texture2D(1, 1);
		public Rect rect { get { return new Rect(0, 0, 1, 1); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The texture, rect and pivot are ignored and a blank 1x1 sprite comes back, whereas
			// Unity builds the sprite from that region of the given texture.
			return new Sprite();
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// Every asset in the folder: each JSON file holds one asset or an array of them, and an
		// asset's "m_Script" names its type (T when absent). Files are read in name order.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			var assets = new System.Collections.Generic.List<T>();
			if (!Directory.Exists(folder))
				return assets.ToArray();
			var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.Where(t => typeof(T).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
			foreach (var file in Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				var token = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(file));
				var items = token is Newtonsoft.Json.Linq.JArray array ? array.ToList() : new System.Collections.Generic.List<Newtonsoft.Json.Linq.JToken> { token };
				foreach (var item in items)
				{
					var script = (string)item["m_Script"];
					var type = script == null ? typeof(T) : types[script];
					var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
					JsonUtility.FromJsonOverwrite(item.ToString(), asset);
					asset.name = (string)item["m_Name"] ?? Path.GetFileNameWithoutExtension(file);
					assets.Add((T)asset);
				}
			}
			return assets.ToArray();
		}

		public static Object Load(string path, Type type)
		{
			path = path.Replace('\\', '/');
			if (EngineHost.prefabs.TryGetValue(path, out var prefab))
			{
				if (type.IsInstanceOfType(prefab))
					return prefab;
				return (prefab as GameObject)?.GetComponent(type);
			}
			// Any path gives a new blank Sprite or AudioClip here, even where no such asset
			// exists, whereas Unity's Resources.Load returns null for a missing asset.
			if (type == typeof(Sprite))
				return new Sprite { name = Path.GetFileName(path) };
			if (type == typeof(AudioClip))
				return new AudioClip { name = Path.GetFileName(path) };
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file))
					return null;
				var asset = ScriptableObject.CreateInstance(type);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
				asset.name = Path.GetFileName(path);
				return asset;
			}
			// Only a .json file is looked for here, whereas Unity also loads .txt, .bytes and
			// other text files as a TextAsset.
			if (type == typeof(TextAsset))
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			var obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
		}

		// Unity's rules: public fields and [SerializeField] private fields of [Serializable] types;
		// no properties, no dictionaries. A reference to an engine object is written as its name and
		// read back as a blank sprite of that name, or as what Resources.Load gives for that path.
		internal static bool IsSerializedField(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField)))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		private sealed class ObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType != JsonToken.String)
				{
					reader.Skip();
					return null;
				}
				var name = (string)reader.Value;
				return objectType == typeof(Sprite) ? new Sprite { name = name } : Resources.Load(name, objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				var o = value as Object;
				if (o == null)
					writer.WriteNull();
				else
					writer.WriteValue(o.name);
			}
		}

		private sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new System.Collections.Generic.List<MemberInfo>();
				for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject)
					&& t != typeof(MonoBehaviour); t = t.BaseType)
					members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => IsSerializedField(f) && Serializable(f.FieldType)));
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				var type = ((FieldInfo)member).FieldType;
				if (typeof(Object).IsAssignableFrom(type))
					p.Converter = new ObjectConverter();
				else if ((type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
					|| (type.IsGenericType && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0])))
					p.ItemConverter = new ObjectConverter();
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var c = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
				return c;
			}

			private static bool Serializable(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string))
					return true;
				if (typeof(Object).IsAssignableFrom(t))
					return true;
				if (typeof(IDictionary).IsAssignableFrom(t))
					return false;
				if (t.IsArray)
					return Serializable(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
					return Serializable(t.GetGenericArguments()[0]);
				return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return name != null; } }
	}

	// LoadScene completes at the end of the frame: every object not kept by DontDestroyOnLoad is
	// destroyed and sceneLoaded is raised, where the host builds the new scene's objects.
	public static class SceneManager
	{
		private static Scene _active = new Scene { name = "", buildIndex = 0 };
		private static string _pending;

		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return _active;
		}

		public static void LoadScene(string sceneName)
		{
			_pending = sceneName;
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			// A build index past the host's scene list still queues a load, of a scene named by
			// the number, with buildIndex -1 unless that name is listed; Unity logs an error and
			// loads nothing.
			_pending = sceneBuildIndex < EngineHost.SceneNames.Count ? EngineHost.SceneNames[sceneBuildIndex] : sceneBuildIndex.ToString();
		}

		internal static void EndOfFrame()
		{
			if (_pending == null)
				return;
			var name = _pending;
			_pending = null;
			foreach (var go in Engine.SceneObjects().Where(g => g.transform.parent == null && !Engine.dontDestroy.Contains(g)).ToList())
				Engine.DestroyNow(go);
			_active = new Scene { name = name, buildIndex = EngineHost.SceneNames.IndexOf(name) };
			Time.levelLoadTime = Time.time;
			sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			_pending = null;
			_active = new Scene { name = "", buildIndex = 0 };
			sceneLoaded = null;
		}
	}
}
