using UnityEngine;

/// <summary>
/// The two scenes, built in code with what the scripts' fields and look-ups expect. Art is left
/// blank: objects carry only the components that the scripts use.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The order sets each builder's index: Title is 0 and Maze is 1, matching the scene numbers
	/// below.
	/// </summary>
	public static readonly System.Action[] All = { Title, Maze };

	static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		var o = new GameObject(name) { tag = tag };
		o.transform.SetParent(parent);
		return o;
	}

	static GameObject Prefab(string name, string tag = "Untagged")
	{
		var o = Make(name, null, tag);
		// An inactive object hides its whole subtree from Host.Live and tag look-ups;
		// Object.Instantiate sets the copy active.
		o.SetActive(false);
		return o;
	}

	static T Off<T>(GameObject o) where T : Behaviour, new()
	{
		var c = o.AddComponent<T>();
		// Host.Each sends messages only to enabled behaviours, and Camera.main only picks enabled
		// cameras, so these parts stay silent and unseen until switched on.
		c.enabled = false;
		return c;
	}

	/// <summary>
	/// AudioSource.Play and PlayClipAtPoint record only clip.name in Host.Played, so the name is
	/// what shows there.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static AudioSource Sound(string name, Transform parent, float volume)
	{
		var s = Make(name, parent).AddComponent<AudioSource>();
		s.clip = Clip(name);
		// The setter clamps to [0, 1].
		s.volume = volume;
		return s;
	}

	// The headset's controller with two eye cameras, all off; the left eye stands for the main camera
	// while the normal one is off.
	static OVRCameraController Headset(Transform parent, out Camera left, out Camera right)
	{
		var oculus = Off<OVRCameraController>(Make("OVRCameraController", parent));
		left = Off<Camera>(Make("CameraLeft", oculus.transform, "MainCamera"));
		right = Off<Camera>(Make("CameraRight", oculus.transform));
		return oculus;
	}

	static Transform Anchor(string name, Transform parent)
	{
		var t = Make(name, parent).transform;
		// One unit ahead along the parent's own z axis, so it follows the camera or controller it
		// hangs from.
		t.localPosition = new Vector3(0, 0, 1);
		return t;
	}

	static GameObject Gun(string name, Transform parent, out ParticleSystem flash, out ParticleSystem smoke)
	{
		var gun = Make(name, parent);
		flash = Make(name + " flash", gun.transform).AddComponent<ParticleSystem>();
		smoke = Make(name + " smoke", gun.transform).AddComponent<ParticleSystem>();
		// playOnAwake defaults to true, and Object.Instantiate plays such systems when it copies
		// them.
		flash.playOnAwake = smoke.playOnAwake = false;
		return gun;
	}

	static void Wall(GameObject part, string tag, Vector3 at, Vector3 size)
	{
		var wall = Make(tag, part.transform, tag);
		wall.transform.localPosition = at;
		// Raycast treats the box as centred on the wall's position: NorthWall spans x -20..20, y
		// 0..10 and z 19.5..20.5 around the part.
		wall.AddComponent<BoxCollider>().size = size;
	}

	// A 40x40 cell centred on its position: four walls 10 high and a floor.
	static GameObject Part(string name)
	{
		var part = Prefab(name);
		Wall(part, "NorthWall", new Vector3(0, 5, 20), new Vector3(40, 10, 1));
		Wall(part, "SouthWall", new Vector3(0, 5, -20), new Vector3(40, 10, 1));
		Wall(part, "EastWall", new Vector3(20, 5, 0), new Vector3(1, 10, 40));
		Wall(part, "WestWall", new Vector3(-20, 5, 0), new Vector3(1, 10, 40));
		Make("floor", part.transform);
		return part;
	}

	// A phantom: seen through its own Renderer, faded through the material of wraith/Cube.
	static GameObject Phantom(string name, string tag)
	{
		var p = Prefab(name, tag);
		p.AddComponent<Renderer>();
		// Copies of a Renderer that has a material get a Material of their own, so fading one copy
		// leaves the others alone.
		Make("Cube", Make("wraith", p.transform).transform).AddComponent<Renderer>().material = new Material();
		return p;
	}

	// Scene 0: the swaying title rig.
	public static void Title()
	{
		var rig = Make("rig");
		rig.AddComponent<Light>().intensity = 0;
		var swing = rig.AddComponent<SwingScript>();
		swing.theme = Sound("theme", rig.transform, 0);
		swing.gooey = new GUISkin();
		swing.cam = Make("Camera", rig.transform, "MainCamera").AddComponent<Camera>();
		swing.oculus = Headset(rig.transform, out swing.ocl, out swing.ocr);
	}

	// Scene 1: the maze level, built at run time by ControlScript from the prefabs given here.
	public static void Maze()
	{
		var gc = Make("GameController", null, "GameController");
		var cs = gc.AddComponent<ControlScript>();
		gc.AddComponent<AudioSource>().volume = 0;
		cs.gooey = new GUISkin();
		var player = Make("Player", null, "Player").transform;
		// y is 1.01, just above the floor, at the maze's south-west corner.
		player.position = new Vector3(-80, 1.01f, -80);
		cs.player = player;
		cs.cam = Make("Camera", player, "MainCamera").AddComponent<Camera>();
		cs.glowy = Off<GlowEffect>(cs.cam.gameObject);
		cs.oculus = Headset(player, out cs.ocl, out cs.ocr);
		cs.flashlight = Off<Light>(Make("flashlight", cs.cam.transform));
		cs.altflashlight = Off<Light>(Make("altflashlight", cs.oculus.transform));
		cs.nearby = Off<Light>(Make("nearby", player));
		cs.gun1 = Gun("gun1", cs.cam.transform, out cs.flash, out cs.smoke);
		cs.gun2 = Gun("gun2", cs.oculus.transform, out cs.flash2, out cs.smoke2);
		cs.mapanchor1 = Anchor("mapanchor1", cs.cam.transform);
		cs.mapanchor2 = Anchor("mapanchor2", cs.oculus.transform);
		cs.footstep = Sound("footstep", player, 1);
		cs.uhoh = Sound("uhoh", player, 0);
		cs.map = Make("map").transform;
		cs.map.position = new Vector3(0, -100, 0);
		cs.mappos = Make("marker", cs.map).transform;
		cs.fogcloud = Make("fog").AddComponent<ParticleSystem>();
		for (int k = 0; k < 6; ++k)
			cs.MazeParts[k] = Part("part" + k);
		cs.spawnpoint = Prefab("spawn", "Respawn");
		cs.spawnpoint.AddComponent<Renderer>();
		cs.shadow = Phantom("shadow", "Untagged");
		cs.shadow.AddComponent<ShadowScript>();
		cs.death = Phantom("death", "Death");
		cs.death.AddComponent<DeathScript>();
		// The only collider on either phantom, so a ray can hit death but never shadow.
		cs.death.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		cs.poof = Prefab("poof");
		cs.poof.AddComponent<ParticleSystem>();
		cs.poof.AddComponent<PoofScript>();
		cs.surprise = Clip("surprise");
		cs.gunshot = Clip("gunshot");
		cs.empty = Clip("empty");
		for (int k = 0; k < 8; ++k)
			cs.shsound[k] = Clip("phantom" + k);
	}
}
