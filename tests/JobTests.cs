using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game (../shared/JOBS.md), driving the scenes as the example builds them. The
/// host is static, so all tests stay in this one class and run one after another.
/// </summary>
public class JobTests
{
	static void Steps(int n)
	{
		for (int k = 0; k < n; ++k)
			Host.Step();
	}

	static void Click(string caption)
	{
		Host.Click = caption;
		Host.Step();
	}

	static void Load(int level, int usevr)
	{
		PlayerPrefs.SetInt("usevr", usevr);
		Host.Levels = Scenes.All;
		Host.Quit = false;
		Host.Held.Clear();
		Host.Axes.Clear();
		Host.Played.Clear();
		Host.Load(level);
	}

	static T Live<T>() => Host.Live().OfType<T>().FirstOrDefault();

	// Runs the maze level until it is built; random spawning is held off unless a test asks for it.
	static ControlScript Built()
	{
		Host.Step();
		var cs = Live<ControlScript>();
		while (!cs.donebuilding)
			Host.Step();
		cs.spawnchance = int.MaxValue;
		return cs;
	}

	static ControlScript Maze(int usevr = 0)
	{
		Load(1, usevr);
		return Built();
	}

	[Fact]
	public void TitleFadesInSwaysAndLeadsToTheMaze()
	{
		Load(0, 0);
		var swing = Live<SwingScript>();
		Steps(50);
		Assert.Empty(Host.Gui);
		Assert.Equal(0.5f, swing.theme.volume, 3);
		Assert.Equal(0.5f, swing.light.intensity, 3);
		Steps(60);
		Assert.Contains("[Ok]", Host.Gui);
		Assert.Contains(Host.Gui, g => g.StartsWith("Created by"));
		var amounts = Enumerable.Range(0, 300).Select(_ => { Host.Step(); return swing.swingamt; }).ToList();
		Assert.True(amounts.Min() < -0.01f && amounts.Max() > 0.01f);
		Assert.NotEqual(0, swing.transform.rotation.y);
		Click("Ok");
		Assert.False(swing.light.enabled);
		Host.Step();
		Assert.Contains("[Next]", Host.Gui);
		Assert.Contains(Host.Gui, g => g.StartsWith("Your goal"));
		Click("Next");
		Host.Step();
		Assert.Contains("[Play]", Host.Gui);
		Assert.Contains(Host.Gui, g => g.StartsWith("Watch your back"));
		PlayerPrefs.SetInt("usevr", 1);
		Click("Play");
		Assert.Equal(0, PlayerPrefs.GetInt("usevr"));
		Assert.NotNull(Live<ControlScript>());
	}

	[Fact]
	public void HeadsetChoiceSwapsTheViewAndCarriesIntoTheMaze()
	{
		Load(0, 0);
		var swing = Live<SwingScript>();
		Steps(110);
		Click("Ok");
		Host.Step();
		int single = Host.Gui.Count;
		Click("Use Oculus Rift");
		Assert.True(swing.oculus.enabled && swing.ocl.enabled && swing.ocr.enabled && !swing.cam.enabled);
		Host.Step();
		Assert.Equal(2 * single, Host.Gui.Count);
		Click("Use Oculus Rift");
		Assert.True(swing.cam.enabled && !swing.oculus.enabled && !swing.ocl.enabled && !swing.ocr.enabled);
		Click("Use Oculus Rift");
		Click("Next");
		Click("Play");
		Assert.Equal(1, PlayerPrefs.GetInt("usevr"));
		var cs = Built();
		Assert.True(cs.ocl.enabled && cs.ocr.enabled && cs.oculus.enabled && !cs.cam.enabled);
		Assert.Same(cs.altflashlight, cs.flashlight);
		Assert.True(cs.altflashlight.enabled);
		Assert.Equal(0.01f, cs.oculus.NearClipPlane);
		Assert.Equal(400, cs.oculus.FarClipPlane);
		Assert.DoesNotContain(cs.gun1, Host.Objects);
		Assert.Contains(cs.gun2, Host.Objects);
		int resets = OVRDevice.Resets;
		Host.Down.Add("mouse 2");
		Host.Step();
		Assert.Equal(resets + 1, OVRDevice.Resets);
		Load(0, 1);
		Host.Step();
		swing = Live<SwingScript>();
		Assert.True(swing.ocl.enabled && !swing.cam.enabled);
		cs = Maze(0);
		Assert.Contains(cs.gun1, Host.Objects);
		Assert.DoesNotContain(cs.gun2, Host.Objects);
	}

	// The sides in ControlScript.Section's order: north, south, east, west; side ^ 1 is the opposite.
	static readonly (string wall, int di, int dj)[] Sides = { ("NorthWall", 0, 1), ("SouthWall", 0, -1), ("EastWall", 1, 0), ("WestWall", -1, 0) };

	static bool Open(ControlScript.Section s, int side) => side switch { 0 => s.north, 1 => s.south, 2 => s.east, _ => s.west };

	[Fact]
	public void MazeIsBuiltWholeAndReachableFromTheStart()
	{
		Load(1, 0);
		Host.Step();
		Assert.Equal(new[] { "LOADING..." }, Host.Gui);
		var cs = Built();
		var m = cs.Maze;
		var spawns = GameObject.FindGameObjectsWithTag("Respawn").Select(s => s.transform.position).ToList();
		var reached = new HashSet<(int, int)> { (0, 0) };
		var todo = new Stack<(int i, int j)>(reached);
		while (todo.Count > 0)
		{
			var (i, j) = todo.Pop();
			for (int k = 0; k < 4; ++k)
				if (Open(m[i, j], k) && !(i == 14 && j == 14 && k == 2) && reached.Add((i + Sides[k].di, j + Sides[k].dj)))
					todo.Push((i + Sides[k].di, j + Sides[k].dj));
		}
		Assert.Equal(225, reached.Count);
		for (int i = 0; i < 15; ++i)
			for (int j = 0; j < 15; ++j)
			{
				Assert.True(m[i, j].built);
				Assert.Equal(new Vector3(i * 40, 0, j * 40), m[i, j].parts.transform.position);
				var walls = Enumerable.Range(0, m[i, j].parts.transform.childCount).Select(c => m[i, j].parts.transform.GetChild(c).tag).ToList();
				for (int k = 0; k < 4; ++k)
				{
					var (wall, di, dj) = Sides[k];
					Assert.Equal(!Open(m[i, j], k), walls.Contains(wall));
					if (!Open(m[i, j], k))
						continue;
					Assert.Contains(new Vector3(i * 40 + di * 10, 2, j * 40 + dj * 10), spawns);
					if (!(i == 14 && j == 14 && k == 2))
						Assert.True(Open(m[i + di, j + dj], k ^ 1));
				}
			}
		Assert.Equal("part1", m[0, 0].parts.name);
		Assert.True(m[14, 14].east);
		Assert.Equal(new Vector3(0, 1.01f, 0), cs.player.position);
		Assert.True(cs.flashlight.enabled && cs.nearby.enabled);
	}
}
