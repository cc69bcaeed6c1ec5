// Stand-in for Unity's built-in components (the engine is not rebuilt here): they hold the settings
// that the scripts read and write; nothing is drawn and no sound is heard. What plays is listed in
// Host.Played.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float fieldOfView = 60, farClipPlane = 1000;

		// The first enabled camera tagged MainCamera.
		public static Camera main => Host.Live().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		float level = 1;
		public AudioClip clip;
		public float pitch = 1;

		public float volume
		{
			get => level;
			set => level = Math.Clamp(value, 0, 1);
		}

		public void Play() => Host.Played.Add(clip.name);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Host.Played.Add(clip.name);
	}

	public class ParticleSystem : Component
	{
		int end;
		public bool playOnAwake = true;
		public float duration = 1;

		public void Play()
		{
			end = Host.Frame + (int)(duration / Host.FixedStep);
			Host.Played.Add(gameObject.name);
		}

		public bool isStopped => Host.Frame >= end;
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Renderer : Component
	{
		public Material material;
		public bool isVisible { get; internal set; }
	}

	public class Collider : Component
	{
	}

	// An axis-aligned box of this size around its object's position.
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class GUISkin : Object
	{
	}
}
