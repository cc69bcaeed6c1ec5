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
}
