/*
 * Drives the game's scenes through the static Host, one test per feature. Each test loads a level
 * with a chosen headset preference, sets the next frame's input or moves objects and fields
 * directly, steps frames, and checks fields, Host.Gui and Host.Played. Host.Objects, Frame,
 * PlayerPrefs and OVRDevice.Resets carry over between tests. Only the input and played lists are
 * reset by Load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, driving the scenes as the example builds them. The
/// host is static, so all tests stay in this one class and run one after another.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Unlike the example's Run, keeps stepping after Host.Quit is set.
	/// </summary>
	static void Steps(int n)
	{
		for (int k = 0; k < n; ++k)
			Host.Step();
	}

	/// <summary>
	/// A caption that no control claims in that frame is lost, because Step clears Click at the end
	/// of the frame.
	/// </summary>
	static void Click(string caption)
	{
		Host.Click = caption;
		Host.Step();
	}

	static void Load(int level, int usevr)
	{
		// Written before the level builds; the headset test shows the title scene reading it when
		// it starts.
		PlayerPrefs.SetInt("usevr", usevr);
		Host.Levels = Scenes.All;
		Host.Quit = false;
		Host.Held.Clear();
		Host.Axes.Clear();
		Host.Played.Clear();
		Host.Load(level);
	}

	/// <summary>
	/// The first matching component among active objects, or null when there is none.
	/// </summary>
	static T Live<T>() => Host.Live().OfType<T>().FirstOrDefault();

	// Runs the maze level until it is built; random spawning is held off unless a test asks for it.
	static ControlScript Built()
	{
		Host.Step();
		var cs = Live<ControlScript>();
		// No limit: the loop runs until the level reports itself built.
		while (!cs.donebuilding)
			Host.Step();
		cs.spawnchance = int.MaxValue;
		return cs;
	}

	// A copy of a prefab this far straight ahead of the player (behind when negative).
	static GameObject Place(GameObject prefab, ControlScript cs, float ahead) =>
		(GameObject)Object.Instantiate(prefab, cs.player.position + cs.player.forward * ahead, Quaternion.identity);

	/// <summary>
	/// Reads the alpha of this copy's own material; a missing wraith or Cube child throws.
	/// </summary>
	static float Alpha(GameObject phantom) => phantom.transform.Find("wraith").Find("Cube").renderer.material.color.a;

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
		// 50 steps are one second at 0.02 s each; by then the fades are half done and nothing is
		// drawn yet.
		Steps(50);
		Assert.Empty(Host.Gui);
		Assert.Equal(0.5f, swing.theme.volume, 3);
		Assert.Equal(0.5f, swing.light.intensity, 3);
		Steps(60);
		Assert.Contains("[Ok]", Host.Gui);
		Assert.Contains(Host.Gui, g => g.StartsWith("Created by"));
		// Six seconds of sway, which must swing to both sides.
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
		// Play overwrites the stored preference with the toggle's state, here off, so 1 becomes 0.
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
		// The number of GUI lines in the single view; the headset view draws twice as many.
		int single = Host.Gui.Count;
		Click("Use Oculus Rift");
		Assert.True(swing.oculus.enabled && swing.ocl.enabled && swing.ocr.enabled && !swing.cam.enabled);
		Host.Step();
		Assert.Equal(2 * single, Host.Gui.Count);
		Click("Use Oculus Rift");
		Assert.True(swing.cam.enabled && !swing.oculus.enabled && !swing.ocl.enabled && !swing.ocr.enabled);
		// A third toggle turns the headset back on, so Play stores 1.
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
		// Resets is shared across tests, so only the increase is checked.
		int resets = OVRDevice.Resets;
		Host.Down.Add("mouse 2");
		Host.Step();
		Assert.Equal(resets + 1, OVRDevice.Resets);
		// The stored 1 brings the title back up in the headset view, and a maze with 0 uses the
		// other gun.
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
		// Depth-first search from cell (0,0) through open sides. The east side of (14,14) is
		// skipped because it leads out of the 15 by 15 grid.
		var reached = new HashSet<(int, int)> { (0, 0) };
		var todo = new Stack<(int i, int j)>(reached);
		while (todo.Count > 0)
		{
			var (i, j) = todo.Pop();
			for (int k = 0; k < 4; ++k)
				if (Open(m[i, j], k) && !(i == 14 && j == 14 && k == 2) && reached.Add((i + Sides[k].di, j + Sides[k].dj)))
					todo.Push((i + Sides[k].di, j + Sides[k].dj));
		}
		// 15 × 15 = 225, so every cell is reached.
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
					// Each open side has a spawn point 10 units from the cell's centre at height
					// 2. An open north side of cell (1,2) puts one at (40, 2, 90).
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

	[Fact]
	public void WalkingDimsTheLightRaisesTheMusicAndPlaysFootsteps()
	{
		var cs = Maze();
		// The farthest point reached is kept: walking back to z 100 leaves maxdist at d ≈ 200. The
		// light is then ≈ 0.75, ambient ≈ 0.00625 and volume ≈ 0.5.
		cs.player.position = new Vector3(0, 1.01f, 200);
		Steps(5);
		float d = Vector3.Distance(cs.player.position, new Vector3(0, 0, 0));
		cs.player.position = new Vector3(0, 1.01f, 100);
		Steps(5);
		Assert.Equal(d, cs.maxdist);
		Assert.Equal(1 - d / 800, cs.flashlight.intensity, 5);
		Assert.Equal(0.03125f - d / 8000, RenderSettings.ambientLight.r, 5);
		Assert.Equal(0.03125f - d / 8000, cs.cam.backgroundColor.r, 5);
		Assert.Equal(d / 400, cs.audio.volume, 5);
		Assert.Equal(cs.player.position, cs.fogcloud.transform.position);
		int time = cs.totaltime;
		Host.Played.Clear();
		Host.Axes["Vertical"] = 1;
		Steps(40);
		// 40 frames of forward input play two footsteps, and totaltime grows by one for each
		// frame.
		Assert.Equal(2, Host.Played.Count(p => p == "footstep"));
		Assert.InRange(cs.footstep.pitch, 1.5f, 2);
		Assert.Equal(time + 40, cs.totaltime);
	}

	[Fact]
	public void PhantomsSpawnOutOfSightAtTheNearestPointAndNotAfterTheWraithIsShot()
	{
		var cs = Maze();
		// Just under the 540 at which the spawn-point test lets in-view points be chosen. Each try
		// rearms the chance until a shadow or the wraith appears, within 200 frames.
		cs.maxdist = 539;
		for (int tries = 0; tries < 200 && Live<ShadowScript>() == null && cs.dactive == null; ++tries)
		{
			Host.Played.Clear();
			cs.spawnchance = 1;
			Host.Step();
		}
		Assert.InRange(cs.spawnchance, 100, 299);
		var phantom = (Component)Live<ShadowScript>() ?? cs.dactive;
		// The expected point is the nearest spawn point that is out of sight and more than 8 units
		// away.
		var point = GameObject.FindGameObjectsWithTag("Respawn").Where(s => !s.renderer.isVisible && Vector3.Distance(s.transform.position, cs.player.position) > 8)
			.OrderBy(s => Vector3.Distance(s.transform.position, cs.player.position)).First();
		Assert.Equal(point.transform.position, phantom.transform.position);
		Assert.Contains("poof", Host.Played);
		Assert.Contains(Host.Played, p => p.StartsWith("phantom"));
		cs.wraithshot = 3000;
		cs.spawnchance = 1;
		// While wraithshot counts down, one a frame, no spawn happens: spawnchance stays at 1.
		Steps(10);
		Assert.Equal(1, cs.spawnchance);
		Assert.Equal(2990, cs.wraithshot);
	}

	[Fact]
	public void SpawnPointChoiceSkipsNearPointsAndPointsInViewUntilLateOrShot()
	{
		var cs = Maze();
		// Only the placed copies remain as candidates. The point 5 ahead is too near, the one 12
		// ahead is in view, and the one 20 behind is neither.
		foreach (var s in GameObject.FindGameObjectsWithTag("Respawn"))
			s.SetActive(false);
		Place(cs.spawnpoint, cs, 5);
		var ahead = Place(cs.spawnpoint, cs, 12).transform.position;
		var behind = Place(cs.spawnpoint, cs, -20).transform.position;
		// One step is needed so that isVisible is set on the new copies.
		Host.Step();
		var nearest = typeof(ControlScript).GetMethod("FindNearestSpawn", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(behind, nearest.Invoke(cs, null));
		cs.maxdist = 540;
		// Points in view are allowed once maxdist reaches 540 or after a shot has been fired.
		Assert.Equal(ahead, nearest.Invoke(cs, null));
		cs.maxdist = 100;
		cs.firedbullet = true;
		Assert.Equal(ahead, nearest.Invoke(cs, null));
	}

	[Fact]
	public void ShadowsDriftFadeOnceSeenOrFarAndVanishOnTouch()
	{
		var cs = Maze();
		var seen = Place(cs.shadow, cs, 5);
		var near = Place(cs.shadow, cs, -5);
		var far = Place(cs.shadow, cs, -30);
		Host.Played.Clear();
		Host.Step();
		Assert.Contains("surprise", Host.Played);
		// The shadow in view and the one 30 units behind begin fading; the one 5 behind does not.
		Assert.True(seen.GetComponent<ShadowScript>().decay && far.GetComponent<ShadowScript>().decay);
		Assert.False(near.GetComponent<ShadowScript>().decay);
		Steps(25);
		Assert.Equal(1, Alpha(seen));
		Steps(10);
		// The alpha holds at 1 through 26 frames and is 0.95 after 36. The prefab's alpha stays 1
		// because each copy has its own material.
		Assert.Equal(0.95f, Alpha(seen), 4);
		Assert.Equal(1, Alpha(near));
		Assert.Equal(1, Alpha(cs.shadow));
		float before = Vector3.Distance(near.transform.position, cs.player.position);
		Host.Step();
		// A drifting shadow closes 0.08 units a frame.
		Assert.Equal(0.08f, before - Vector3.Distance(near.transform.position, cs.player.position), 2);
		Steps(29);
		// The near shadow has reached the player and the seen one has faded; each left a poof.
		Assert.DoesNotContain(near, Host.Objects);
		Assert.DoesNotContain(seen, Host.Objects);
		Assert.Equal(2, Host.Played.Count(p => p == "poof"));
		Steps(200);
		Assert.DoesNotContain(far, Host.Objects);
		Assert.Null(Live<PoofScript>());
	}

	[Fact]
	public void TheWraithChasesFasterOnceSeenAndKillsFromBehindOrInFront()
	{
		var cs = Maze();
		cs.dactive = Place(cs.death, cs, -5).GetComponent<DeathScript>();
		Steps(30);
		// A wraith 5 units behind kills within 30 frames and records the attack as from behind.
		Assert.True(cs.gameover && cs.frombehind);
		Assert.Contains(Host.Gui, g => g.StartsWith("You were killed from behind..."));
		Steps(110);
		// After 110 more frames the wraith is gone and the dactive reference is cleared.
		Assert.Null(cs.dactive);
		Assert.Null(Live<DeathScript>());
		cs = Maze();
		var wraith = cs.dactive = Place(cs.death, cs, 6).GetComponent<DeathScript>();
		Host.Step();
		Assert.Contains("phantom6", Host.Played);
		Assert.Contains("surprise", Host.Played);
		float before = Vector3.Distance(wraith.transform.position, cs.player.position);
		Host.Step();
		// Once seen, the wraith closes 0.16 units a frame, twice the shadow's pace.
		Assert.Equal(0.16f, before - Vector3.Distance(wraith.transform.position, cs.player.position), 2);
		Steps(30);
		Assert.True(cs.gameover && !cs.frombehind);
		Assert.Contains(Host.Gui, g => g.StartsWith("You are dead..."));
	}

	[Fact]
	public void TheSingleShotStopsAWraithInViewUnlessAWallIsInFront()
	{
		var cs = Maze();
		var wraith = cs.dactive = Place(cs.death, cs, 6).GetComponent<DeathScript>();
		Host.Step();
		Host.Played.Clear();
		Host.Down.Add("Fire");
		Host.Step();
		// One shot plays in this order; it hits the wraith in view and sets it fading.
		Assert.Equal(new[] { "gunshot", "gun1 flash", "gun1 smoke", "phantom7" }, Host.Played);
		Assert.True(wraith.decay);
		Assert.Equal(2, cs.nearby.intensity);
		Steps(3);
		Assert.Equal(2, cs.nearby.intensity);
		Host.Step();
		// The nearby light stays at 2 for four frames, then drops to 0.05.
		Assert.Equal(0.05f, cs.nearby.intensity);
		Assert.Equal(2996, cs.wraithshot);
		Assert.Equal(0.004f, cs.uhoh.volume, 5);
		Host.Down.Add("Fire");
		Host.Step();
		// A second shot only plays the empty sound.
		Assert.Contains("empty", Host.Played);
		cs = Maze(1);
		cs.player.Rotate(new Vector3(0, 180, 0));
		// The turn makes Place put the wraith 22 units along the new facing. In the headset view
		// the shot uses gun2, does not hit, and leaves wraithshot at 0.
		wraith = cs.dactive = Place(cs.death, cs, 22).GetComponent<DeathScript>();
		Host.Step();
		Host.Played.Clear();
		Host.Down.Add("Fire");
		Host.Step();
		Assert.Equal(new[] { "gunshot", "gun2 flash", "gun2 smoke" }, Host.Played);
		Assert.False(wraith.decay);
		Assert.Equal(0, cs.wraithshot);
	}

	[Fact]
	public void TheMapShowsOnlyAfterTheShotAtTheViewsAnchorWithThePlayersCell()
	{
		var cs = Maze();
		Host.Held.Add("Coordinates");
		Host.Step();
		// Holding the button alone keeps the map parked at (0, -100, 0).
		Assert.Equal(new Vector3(0, -100, 0), cs.map.position);
		// With the example's cell rule, this position is cell (3, 5).
		cs.player.position = new Vector3(120, 1.01f, 200);
		Host.Down.Add("Fire");
		Host.Step();
		Assert.Equal(cs.mapanchor1.position, cs.map.position);
		Assert.Equal(cs.mapanchor1.rotation, cs.map.rotation);
		Assert.Equal(-0.4f, cs.mappos.localPosition.x, 4);
		Assert.Equal(-0.2f, cs.mappos.localPosition.y, 4);
		Host.Held.Clear();
		Host.Step();
		Assert.Equal(new Vector3(0, -100, 0), cs.map.position);
	}

	[Fact]
	public void TheExitGlowsNearbyAndWinsWithinFourUnits()
	{
		var cs = Maze();
		cs.player.position = new Vector3(580, 1.01f, 560);
		Steps(5);
		Assert.True(cs.glowy.enabled);
		// The glow scales over 8 to 24 units from (600, 0, 560): at about 20.03 units the
		// intensity is ≈ (24 - 20.03) / 16 ≈ 0.25.
		Assert.Equal((24 - Vector3.Distance(cs.player.position, new Vector3(600, 0, 560))) / 16, cs.glowy.glowIntensity, 5);
		cs.player.position = new Vector3(650, 1.01f, 560);
		Steps(5);
		Assert.False(cs.glowy.enabled);
		// 3 units from the exit wins.
		cs.player.position = new Vector3(597, 1.01f, 560);
		Steps(5);
		Assert.True(cs.gameover && cs.youwin);
		Assert.Contains(Host.Gui, g => g.StartsWith("You win!"));
	}

	[Fact]
	public void TheEndScreenShowsTheTimeThenPlayAgainAndQuit()
	{
		var cs = Maze(1);
		cs.player.position = new Vector3(600, 1.01f, 560);
		Steps(5);
		cs.totaltime = 4567;
		Host.Step();
		// 4567 frames × 0.02 s = 91.34 s, shown as 1 min 31 sec. It appears twice because the
		// headset view draws the GUI twice.
		Assert.Equal(2, Host.Gui.Count(g => g == "You win!\n\nYour total time is\n1 min 31 sec."));
		Assert.DoesNotContain("[Play Again]", Host.Gui);
		Steps(125);
		Assert.Contains("[Play Again]", Host.Gui);
		Assert.Contains("[Quit]", Host.Gui);
		Click("Quit");
		Assert.True(Host.Quit);
		Host.Quit = false;
		// The escape key quits as well as the Quit button.
		Host.Down.Add("escape");
		Host.Step();
		Assert.True(Host.Quit);
		// Play Again returns to the title, which still uses the headset view.
		Click("Play Again");
		Host.Step();
		var swing = Live<SwingScript>();
		Assert.True(swing.ocl.enabled && !swing.cam.enabled);
	}
}
