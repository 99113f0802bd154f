// Stand-in for the Unity engine (UnityEngine): cameras, renderers, materials, textures, animation, particles and audio, kept as records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Material()
		{
		}

		public Material(Material source)
		{
			objectName = source.objectName;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Texture mainTexture
		{
			get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
			set { textures["_MainTex"] = value; }
		}

		public Color color
		{
			get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
			set { colors["_Color"] = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}
	}

	// material / materials hand out the renderer's own copies, named "<name> (Instance)", as Unity does.
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material[] shared = new Material[0];
		[NonSerialized]
		List<Material> own = new List<Material>();

		public Material material
		{
			get
			{
				if (shared.Length == 0)
				{
					return null;
				}
				Own(0);
				return shared[0];
			}
			set
			{
				if (shared.Length == 0)
				{
					shared = new Material[1];
				}
				shared[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++)
				{
					Own(i);
				}
				return (Material[])shared.Clone();
			}
			set { shared = value is null ? new Material[0] : (Material[])value.Clone(); }
		}

		void Own(int i)
		{
			Material m = shared[i];
			if (m is null || own.Any(x => ReferenceEquals(x, m)))
			{
				return;
			}
			Material copy = new Material(m);
			copy.objectName = m.objectName + " (Instance)";
			own.Add(copy);
			shared[i] = copy;
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	// Looks straight down; one screen pixel is one world unit, and the middle of the screen is below the camera.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineLoop.sceneObjects)
				{
					if (!g.gone && g.tag == "MainCamera" && g.activeInHierarchy)
					{
						Camera c = g.GetComponent<Camera>();
						if (c is not null && c.enabled)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + position.x - Screen.width / 2f, p.y, p.z + position.y - Screen.height / 2f), Vector3.down);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(position.x - p.x + Screen.width / 2f, position.z - p.z + Screen.height / 2f, p.y - position.y);
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	// A blank clip (animations are not shipped): no length.
	public sealed class AnimationClip : Object
	{
		public float length
		{
			get { return 0f; }
		}
	}

	public enum WrapMode
	{
		Once
	}

	// One animation by name: what plays, at what speed, layer and wrap mode.
	[Serializable]
	public sealed class AnimationState
	{
		internal string stateName;
		internal AnimationClip clip;
		internal bool playing;

		public float speed { get; set; } = 1f;

		public float length
		{
			get { return clip is null ? 0f : clip.length; }
		}

		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip { get; set; }
		List<AnimationState> states = new List<AnimationState>();

		// The state for a name, made when first asked for.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.stateName == name);
				// Unity gives null for a name with no state. Here any name gets a new state, so a
				// missing animation is never reported.
				if (s == null)
				{
					s = new AnimationState { stateName = name, clip = clip != null && clip.name == name ? clip : null };
					states.Add(s);
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get { return states.Any(s => s.playing); }
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops what plays on the same layer.
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			foreach (AnimationState other in states)
			{
				if (other.layer == s.layer)
				{
					other.playing = false;
				}
			}
			s.playing = true;
			// Unity returns false when no state has that name. Here the call always succeeds.
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.playing = false;
			}
		}

		public void CrossFade(string animation)
		{
			// This switches at once, while Unity fades over 0.3 seconds by default.
			Play(animation);
		}

		public bool IsPlaying(string animation)
		{
			return states.Any(s => s.stateName == animation && s.playing);
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToList().GetEnumerator();
		}
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	public sealed class ParticleAnimator : Component
	{
		public bool autodestruct { get; set; }
		public Color[] colorAnimation { get; set; } = { Color.white, Color.white, Color.white, Color.white, Color.white };
	}

	public sealed class ParticleRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
		public float startLifetime { get; set; } = 5f;
		internal bool playing;

		// Unity's default.
		public float duration
		{
			get { return 5f; }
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

	// A blank clip (sounds are not shipped): no length.
	public sealed class AudioClip : Object
	{
		public float length
		{
			get { return 0f; }
		}
	}

	// Keeps its clip and whether it plays; nothing is heard.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		/// <summary>
		/// This value is only stored, and nothing here starts playback when the source is enabled.
		/// Unity plays the clip on enable when this is set.
		/// </summary>
		public bool playOnAwake { get; set; } = true;
		public float maxDistance { get; set; } = 500f;
		internal bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			PlayClipAtPoint(clip, position, 1f);
		}

		// As Unity: a temporary "One shot audio" object that plays the clip and goes when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject g = new GameObject("One shot audio");
			g.transform.position = position;
			AudioSource source = g.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(g, clip == null ? 0f : clip.length);
		}
	}
}
