// Stand-in for the Unity engine's built-in components: cameras, lights, renderers, animation,
// physics bodies, particles and audio keep what is set on them and no more.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public LightShadows shadows { get; set; } = LightShadows.None;
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a Shader here, a new one on each call; Unity returns null when no
			// shader of that name is found.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			foreach (var p in source._properties)
				_properties[p.Key] = p.Value;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// A property exists once it is set; the host sets a shader's properties on the materials it builds.
		public bool HasProperty(string name) { return _properties.ContainsKey(name); }
		public Color GetColor(string name) { return _properties.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
		public void SetColor(string name, Color value) { _properties[name] = value; }
		public float GetFloat(string name) { return _properties.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		public void SetFloat(string name, float value) { _properties[name] = value; }
	}

	public class Renderer : Component
	{
		private Material _material;

		public bool enabled { get; set; } = true;

		// Like Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				// Here sharedMaterial keeps the original after a copy is made or material is set;
				// in Unity the renderer's sharedMaterial becomes that same instance.
				if (_material == null || _material == sharedMaterial)
					_material = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
				return _material;
			}
			set { _material = value; }
		}

		public Material sharedMaterial { get; set; }

		public Material[] materials
		{
			get { return new[] { material }; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		public float normalizedTime { get; internal set; }

		public bool IsName(string name)
		{
			return stateName == name;
		}
	}

	// No animation is played: parameters are kept, and the current state is what the host sets.
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		private AnimatorStateInfo _state;

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && (bool)v; }
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public float GetFloat(string name) { return _parameters.TryGetValue(name, out var v) ? (float)v : 0f; }
		public void SetInteger(string name, int value) { _parameters[name] = value; }
		public void SetTrigger(string name) { _parameters[name] = true; }
		public void ResetTrigger(string name) { _parameters.Remove(name); }
		public void Play(string stateName) { SetState(stateName, 0f); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return _state;
		}

		public void SetState(string stateName, float normalizedTime)
		{
			_state = new AnimatorStateInfo { stateName = stateName, normalizedTime = normalizedTime };
		}
	}

	public enum ForceMode
	{
		Force,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += mode == ForceMode.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic { get; set; }
		public Vector2 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float gravityScale { get; set; } = 1f;

		public void AddForce(Vector2 force)
		{
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (!isKinematic)
				velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider { }

	public class CapsuleCollider : Collider { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			this.clip = clip;
		}
	}

	public class AudioListener : Behaviour { }

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			// Any name is accepted here and true returned; Unity returns false for a name that is
			// not an exposed parameter of the mixer.
			_values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return _values.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; } = new AudioMixer();
	}
}
