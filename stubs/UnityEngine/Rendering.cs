// Stand-in for the Unity engine's renderers, camera, audio and assets: Camera (orthographic screen/world
// math), Renderer, SpriteRenderer, Sprite, RenderTexture, Canvas, Animator, AudioSource,
// AudioClip and TextAsset. They hold their values; nothing is drawn or played.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public RenderTexture targetTexture;

		/// <summary>The enabled camera tagged "MainCamera".</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
		public float aspect => (float)pixelWidth / pixelHeight;
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		float UnitsPerPixel => 2 * orthographicSize / pixelHeight;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (w.y - c.y) / UnitsPerPixel + pixelHeight / 2f, w.z - c.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 s = WorldToScreenPoint(w);
			return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		}
		public void Render() { }
	}

	public class Renderer : Component
	{
		public int sortingLayerID, sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Canvas : Behaviour
	{
	}

	/// <summary>Holds the speed set on it; triggers do nothing.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1;
		public void SetTrigger(int id) { }

		/// <summary>FNV-1a of the name: the same number for the same name on every run.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name) h = (h ^ ch) * 16777619;
			return (int)h;
		}
	}

	/// <summary>Plays nothing; a playing source's time runs with the engine and a one-shot stops at the clip's end.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		[NonSerialized] bool paused;

		public void Play() { if (!paused) time = 0; paused = false; isPlaying = true; }
		public void Stop() { isPlaying = paused = false; time = 0; }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }

		internal void Advance(float dt)
		{
			if (!isPlaying) return;
			time += dt;
			float length = clip != null ? clip.length : 0;
			if (time < length) return;
			if (loop && length > 0) time %= length;
			else Stop();
		}
	}

	public class AudioClip : Object
	{
		public int samples, frequency;
		public float length => frequency > 0 ? (float)samples / frequency : 0;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}
}
