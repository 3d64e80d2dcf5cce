// Stand-in for Unity 3.x's UnityEngine audio, textures, materials, renderers, lights, legacy particles and Animation:
// they hold the values scripts set; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		public float length { get; internal set; }
		/// <summary>
		/// Always true in this stub; Unity reports false until the clip's audio data has loaded.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }

		// Unity 3.5's AudioClip.Create; the host makes its blank placeholder sounds with it.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1, maxDistance = 500;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		float playedAt = -1;

		public bool isPlaying { get { return playedAt >= 0 && clip != null && (loop || Time.time - playedAt < clip.length); } }
		public void Play() { if (clip != null) playedAt = Time.time; }
		public void Stop() { playedAt = -1; }
		/// <summary>
		/// Does nothing in this stub; Unity plays the given clip once through this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Texture : Object {
		internal int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) { w = width; h = height; }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }
		public Material(Material source) {
			if (source == null) return;
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public void SetColor(string propertyName, Color color) {
			colors[propertyName] = color;
			if (propertyName == "_Color") this.color = color;
		}
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public Material sharedMaterial;
		[System.NonSerialized] Material instance;

		// Read once, the material becomes this renderer's own copy, as in Unity.
		public Material material {
			get {
				if (instance == null) {
					instance = new Material(sharedMaterial);
					instance.name = (sharedMaterial == null ? "Default-Diffuse" : sharedMaterial.name) + " (Instance)";
					sharedMaterial = instance;
				}
				return instance;
			}
			set { instance = value; sharedMaterial = value; }
		}
	}

	public sealed class LineRenderer : Renderer {
		internal Vector3[] positions = new Vector3[2];
		internal Color startColor = Color.white, endColor = Color.white;
		internal float startWidth = 1, endWidth = 1;

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public enum LightType { Spot, Directional, Point }

	public sealed class Light : Behaviour {
		public Color color = Color.white;
		public LightType type = LightType.Point;
		public float intensity = 1, range = 10;
	}

	public sealed class MeshFilter : Component { }

	public class ParticleEmitter : Component {
		public bool emit = true;
		public float minEmission, maxEmission, minEnergy, maxEnergy, minSize, maxSize;
		public Vector3 localVelocity;
	}

	public sealed class ParticleAnimator : Component {
		public Color[] colorAnimation = new Color[5];
	}

	public sealed class Animation : Behaviour {
		internal string playing;

		/// <summary>
		/// Always returns true, and the name counts as playing until Stop or another Play; Unity
		/// returns false when there is no clip by that name, and a clip that does not loop stops
		/// when it ends.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
		public void CrossFade(string animation, float fadeLength) { playing = animation; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
	}
}
