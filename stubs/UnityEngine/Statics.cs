// Stand-in for Unity's static services (the engine is not rebuilt here): random numbers, screen,
// stored preferences, level loading, input, the ray test, ambient light and the immediate-mode GUI.
// Input and GUI clicks come from the host (Host.Down, Held, Axes, Click); what the GUI draws goes
// to Host.Gui.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random numbers = new System.Random();
		public static float value => numbers.NextSingle();
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool lockCursor;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	public static class Application
	{
		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) => Host.level = index;
		public static void Quit() => Host.Quit = true;
	}

	public static class Input
	{
		public static bool GetButton(string name) => Host.Held.Contains(name) || Host.Down.Contains(name);
		public static bool GetButtonDown(string name) => Host.Down.Contains(name);
		public static bool GetKeyDown(string name) => Host.Down.Contains(name);
		public static bool GetMouseButtonDown(int button) => Host.Down.Contains("mouse " + button);
		public static float GetAxis(string name) => Host.Axes.GetValueOrDefault(name);
	}

	public static class Physics
	{
		// The nearest active box collider on the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (var box in Host.Live().OfType<BoxCollider>())
			{
				float near = 0, far = float.MaxValue;
				for (int a = 0; a < 3; ++a)
				{
					float t1 = (box.transform.position[a] - box.size[a] / 2 - ray.origin[a]) / ray.direction[a];
					float t2 = (box.transform.position[a] + box.size[a] / 2 - ray.origin[a]) / ray.direction[a];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < best)
				{
					best = near;
					hit.collider = box;
				}
			}
			return hit.collider != null;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	// A click is taken by the first Button or Toggle drawn in the frame with the clicked caption.
	public static class GUI
	{
		public static GUISkin skin;

		public static void Label(Rect position, string text) => Host.Gui.Add(text);

		public static bool Button(Rect position, string text)
		{
			Host.Gui.Add("[" + text + "]");
			return Clicked(text);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			value ^= Clicked(text);
			Host.Gui.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		static bool Clicked(string text)
		{
			if (Host.Click != text)
				return false;
			Host.Click = null;
			return true;
		}
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
