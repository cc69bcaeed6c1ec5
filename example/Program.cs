/*
 * Drives the game from standard input, one command a line. Each command either sets the next
 * frame's input in Host (Click, Down, Held, Axes) or moves the Player-tagged transform directly,
 * then advances frames with Host.Step. After each command the joined GUI text is printed only when
 * it differs from the last one printed, and Host.Played is printed grouped and then cleared. Look
 * prints the scene's state without stepping.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: loads the title screen, then runs one command a line from standard input until input
/// ends or the game quits. After each command it prints the screen's GUI text when it changed and
/// what played.
/// </summary>
static class Program
{
	/// <summary>
	/// Stops early once Host.Quit is set, so no frame runs after the game quits.
	/// </summary>
	static void Run(int frames)
	{
		for (int n = 0; n < frames && !Host.Quit; ++n)
			Host.Step();
	}

	static void Main()
	{
		Host.Levels = Scenes.All;
		Host.Load(0);
		string screen = "", line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			// Splits only at the first space: "hold Fire 10" gives words "hold" and "Fire 10", so
			// rest is "Fire 10" and args is "Fire", "10". An empty line matches no case and only
			// reaches the printing below.
			var words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : "";
			var args = rest.Split(' ');
			// Looked up again for every command because a level load replaces the objects; it is
			// null when no active object carries the tag.
			var player = GameObject.FindGameObjectWithTag("Player")?.transform;
			switch (words[0])
			{
				case "wait":
					Run(int.Parse(rest));
					break;
				case "click":
					// The click's frame, then one more to show what it led to.
					Host.Click = rest;
					Run(2);
					break;
				case "press":
				case "key":
					// Host.Step clears Down after the frame, so the name counts as pressed for
					// exactly one frame.
					Host.Down.Add(rest);
					Run(1);
					break;
				case "mouse":
					// "mouse 2" is the name Input.GetMouseButtonDown(2) looks for.
					Host.Down.Add("mouse " + rest);
					Run(1);
					break;
				case "hold":
					// Held survives across frames, so the button stays down for every frame of the
					// count and is released afterwards.
					Host.Held.Add(args[0]);
					Run(int.Parse(args[1]));
					Host.Held.Remove(args[0]);
					break;
				case "walk":
					// Stands in for the character controller: 0.2 units forward a step, through walls.
					Host.Axes["Vertical"] = 1;
					// Each step moves 0.2 units along the player's current forward, so "walk 10"
					// covers 2 units over 10 frames.
					for (int n = int.Parse(rest); n > 0 && !Host.Quit; --n)
					{
						player?.Translate(Vector3.forward * 0.2f);
						Host.Step();
					}
					// Reset so later commands don't keep reporting forward input.
					Host.Axes["Vertical"] = 0;
					break;
				case "turn":
					player?.Rotate(new Vector3(0, float.Parse(rest), 0));
					Run(1);
					break;
				case "goto":
					if (player != null)
						player.position = new Vector3(float.Parse(args[0]), 1.01f, float.Parse(args[1]));
					Run(1);
					break;
				case "look":
					Look(player);
					break;
			}
			string now = string.Join("\n", Host.Gui);
			if (now != screen)
				Console.WriteLine("--- screen\n" + (screen = now) + "\n---");
			if (Host.Played.Count > 0)
				Console.WriteLine("played: " + string.Join(", ", Host.Played.GroupBy(p => p).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
			Host.Played.Clear();
		}
	}

	static void Look(Transform player)
	{
		var live = Host.Live();
		if (player != null)
			Console.WriteLine($"player {player.position} cell ({(int)((player.position.x + 20) / 40)}, {(int)((player.position.z + 20) / 40)})");
		Console.WriteLine("cameras: " + string.Join(", ", live.OfType<Camera>().Where(c => c.enabled).Select(c => c.gameObject.name)));
		Console.WriteLine("lights: " + string.Join(", ", live.OfType<Light>().Where(l => l.enabled).Select(l => $"{l.gameObject.name} {l.intensity:0.###}")));
		Console.WriteLine($"ambient {RenderSettings.ambientLight.r:0.#####}; volumes: " + string.Join(", ", live.OfType<AudioSource>().Select(s => $"{s.gameObject.name} {s.volume:0.###}")));
		var cs = live.OfType<ControlScript>().FirstOrDefault();
		if (cs != null)
			Console.WriteLine($"progress {cs.maxdist:0.#}, time {cs.totaltime}; glow {(cs.glowy.enabled ? cs.glowy.glowIntensity.ToString("0.###") : "off")}; map {cs.map.position} marker {cs.mappos.localPosition}; headset clip {cs.oculus.NearClipPlane}-{cs.oculus.FarClipPlane}, resets {OVRDevice.Resets}");
		var eye = Camera.main?.transform;
		if (eye == null)
			return;
		// Uses the visibility that the last step computed and only root objects. It sorts by
		// squared distance and keeps six. The bearing is the yaw difference wrapped by
		// IEEERemainder into [-180, 180]: 350 against a forward of 10 gives 340, printed as -20.
		var seen = live.OfType<Renderer>().Where(r => r.isVisible && r.transform.parent == null)
			.Select(r => (name: r.gameObject.name, at: r.transform.position - eye.position)).OrderBy(s => Vector3.Dot(s.at, s.at)).Take(6)
			.Select(s => $"{s.name} {MathF.Sqrt(Vector3.Dot(s.at, s.at)):0.#} at {Math.IEEERemainder((MathF.Atan2(s.at.x, s.at.z) - MathF.Atan2(eye.forward.x, eye.forward.z)) * 180 / MathF.PI, 360):0}deg");
		Console.WriteLine("in sight: " + string.Join(", ", seen));
	}
}
