/*
 * Stand-in for the engine's rendering and sound: plain records of what the code sets on
 * materials, meshes, renderers, animators, particle systems, audio sources, clips, mixers and
 * fonts. Nothing is drawn or heard.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public int renderQueue = 2000;

		/// <summary>
		/// Unity has no public parameterless Material constructor; this stub allows one and gives
		/// an empty material.
		/// </summary>
		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Color> pair in source.colors)
				colors[pair.Key] = pair.Value;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			return colors.TryGetValue(propertyName, out Color value) ? value : Color.white;
		}
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			uv = new Vector2[0];
			vertices = new Vector3[0];
			triangles = new int[0];
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name, uv = (Vector2[])uv.Clone(), vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone() };
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] private Mesh instance;

		// The first read gives this object its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (instance == null)
				{
					instance = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
					sharedMesh = instance;
				}
				return instance;
			}
			set
			{
				instance = value;
				sharedMesh = value;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] private Material instance;

		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = instance;
				}
				return instance;
			}
			set
			{
				instance = value;
				sharedMaterial = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		// Moves the value toward its target over dampTime.
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(name);
			float step = dampTime <= 0f ? 1f : Math.Min(1f, deltaTime / dampTime);
			floats[name] = current + (value - current) * step;
		}

		public float GetFloat(string name)
		{
			return floats.TryGetValue(name, out float value) ? value : 0f;
		}
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] private bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		private float clipLength;

		public float length
		{
			get { return clipLength; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, clipLength = (float)lengthSamples / frequency };
		}
	}

	// Plays in unscaled time; a paused source keeps what is left of its clip.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		[NonSerialized] private bool playing;
		[NonSerialized] private bool paused;
		[NonSerialized] private double startsAt;
		[NonSerialized] private double pausedAt;

		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
					return false;
				// Only the clip length and unscaled time count, so pitch does not change how long
				// a source plays here, unlike Unity, where playback speed follows pitch.
				double elapsed = Time.unscaledNow - startsAt;
				return elapsed >= 0 && (clip == null || elapsed < clip.length);
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
			paused = false;
			startsAt = Time.unscaledNow + delay;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public void Pause()
		{
			if (playing && !paused)
			{
				paused = true;
				pausedAt = Time.unscaledNow;
			}
		}

		public void UnPause()
		{
			if (paused)
			{
				paused = false;
				startsAt += Time.unscaledNow - pausedAt;
			}
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		/// <summary>
		/// Any name is stored and true returned, where Unity returns false for a parameter the
		/// mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return parameters.TryGetValue(name, out value);
		}
	}

	public class AudioMixerSnapshot : Object
	{
		// The snapshot most recently transitioned to.
		public static AudioMixerSnapshot current;

		/// <summary>
		/// The switch is immediate and timeToReach is ignored, where Unity blends toward the
		/// snapshot over that many seconds.
		/// </summary>
		public void TransitionTo(float timeToReach)
		{
			current = this;
		}
	}
}
