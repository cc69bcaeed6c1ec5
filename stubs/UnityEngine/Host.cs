// The host's side of the Unity stand-in (not Unity's API): the running scene, the scene builders by
// level number, one frame step, the input for the next frame, and what was drawn and played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		class Routine
		{
			public IEnumerator steps;
			public int frame;
		}

		internal const float FixedStep = 0.02f;
		public static Action[] Levels;
		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static int Frame;
		public static bool Quit;
		internal static int? level;
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();

		// Input for the next frame: buttons, keys and mouse buttons ("mouse 2") pressed in it, buttons
		// held, axes, and a click on a GUI control by its caption.
		public static readonly HashSet<string> Down = new HashSet<string>(), Held = new HashSet<string>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static string Click;

		// What the last frame's GUI drew; clips and effects played until the host clears the list.
		public static readonly List<string> Gui = new List<string>(), Played = new List<string>();

		// Clears the scene and builds the level.
		public static void Load(int index)
		{
			Objects.Clear();
			routines.Clear();
			level = null;
			Levels[index]();
		}

		// The components of active objects.
		public static List<Component> Live() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

		internal static object Call(MonoBehaviour b, string method) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);

		internal static void Run(IEnumerator steps)
		{
			var r = new Routine { steps = steps };
			routines.Add(r);
			Resume(r);
		}

		static void Resume(Routine r)
		{
			if (!r.steps.MoveNext())
				routines.Remove(r);
			else if (r.steps.Current is WaitForSeconds w)
				r.frame = Frame + Math.Max(1, (int)Math.Round(w.seconds / FixedStep));
			else
				r.frame = Frame + 1;
		}

		// Starts the enabled behaviours not yet started, then sends the message to all of them.
		static void Each(string message)
		{
			var all = Live().OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach (var b in all.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (var b in all)
				Call(b, message);
		}

		static bool Sees(Camera c, Vector3 p)
		{
			float d = Vector3.Distance(p, c.transform.position);
			return d <= c.farClipPlane && Vector3.Dot(p - c.transform.position, c.transform.forward) >= d * MathF.Cos(c.fieldOfView * MathF.PI / 360);
		}

		static void Forget(GameObject o)
		{
			Objects.Remove(o);
			for (int i = 0; i < o.transform.childCount; ++i)
				Forget(o.transform.GetChild(i).gameObject);
		}

		// One fixed step of 0.02 s.
		public static void Step()
		{
			Each("FixedUpdate");
			Each("Update");
			foreach (var r in routines.ToList())
				if (r.frame <= Frame)
					Resume(r);
			var live = Live();
			var cams = live.OfType<Camera>().Where(c => c.enabled).ToList();
			foreach (var r in live.OfType<Renderer>())
			{
				bool seen = cams.Any(c => Sees(c, r.transform.position));
				if (seen == r.isVisible)
					continue;
				r.isVisible = seen;
				foreach (var b in r.gameObject.components.OfType<MonoBehaviour>().Where(b => b.started).ToList())
					Call(b, seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
			Gui.Clear();
			Each("OnGUI");
			foreach (var o in destroyed)
			{
				o.transform.SetParent(null);
				Forget(o);
			}
			destroyed.Clear();
			Click = null;
			Down.Clear();
			Frame++;
			if (level != null)
				Load(level.Value);
		}
	}
}
