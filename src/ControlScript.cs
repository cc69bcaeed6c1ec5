/*
 * Generates a 15 by 15 maze of 40-unit cells, then runs play around it: lighting, the single
 * gunshot, the map, footsteps, wraith spawning and end screens. Start fills Maze and starts
 * BuildMaze. BuildMaze carves passages with random walks, repeats a flood fill from cell 0,0 until
 * every cell is reachable, instantiates the cells and then starts IncreaseDistance. The
 * donebuilding and gameover flags gate Update, FixedUpdate and OnGUI, and DeathScript sets
 * gameover, frombehind and dactive from outside.
 */
using UnityEngine;
using System.Collections;

public class ControlScript : MonoBehaviour
{
	/// <summary>
	/// One maze cell, indexed [i, j] and centred at world x = i*40, z = j*40. The four bools mark
	/// open sides, with north toward j+1 and east toward i+1, and flow marks cells reached from
	/// 0,0.
	/// </summary>
	public class Section
	{
		public bool built;
		public bool north, south, east, west;
		public bool flow;
		public int which;
		public GameObject parts;

		public Section()
		{
			built = false;
			north = false;
			south = false;
			east = false;
			west = false;
			which = 0;
			parts = null;
			flow = false;
		}
	}

	public Section[,] Maze = new Section[15,15];
	public GameObject[] MazeParts = new GameObject[6];
	public bool donebuilding = false;
	
	public GameObject spawnpoint = null;
	public AudioSource footstep = null;
	public int countdown = 125, footcount = 20; 
	public bool playagain = false;
	
	public Transform player = null;
	public DeathScript dactive = null;
	public GameObject shadow = null, death = null, poof = null;
	public AudioClip surprise = null;
	
	public int spawnchance = 200, wraithshot = 0, flashcd = 5;
	/// <summary>
	/// Set by the first shot and never cleared; it also unlocks the map and changes the spawn odds.
	/// </summary>
	public bool firedbullet = false;
	public AudioClip gunshot = null, empty = null;
	public ParticleSystem flash = null, smoke = null;
	public ParticleSystem flash2 = null, smoke2 = null;
	public AudioSource uhoh = null;
	public AudioClip[] shsound = new AudioClip[8];
	public Light flashlight = null, nearby = null;
	public GameObject gun1 = null, gun2 = null;
	
	public ParticleSystem fogcloud = null;
	/// <summary>
	/// Farthest distance from the world origin the player has reached; it only grows, and it drives
	/// darkness, volume and spawn odds.
	/// </summary>
	public float maxdist = 0;
	public bool gameover = false, youwin = false, frombehind = false;
	public int totaltime;
	public GUISkin gooey = null;
	
	public Transform map = null, mapanchor1 = null, mapanchor2 = null, mappos = null;
	public bool usevr = false;
	
	public Camera cam = null, ocl = null, ocr = null;
	public OVRCameraController oculus = null;
	public Light altflashlight = null;
	public GlowEffect glowy = null;
	
	/// <summary>
	/// Returns the Respawn-tagged object nearest the player but over 8 units away, counting only
	/// ones no camera renders until maxdist reaches 540 or the shot is fired. With no candidate it
	/// returns (-25, -10, -10), which the appearance branch in FixedUpdate rejects through its x
	/// &gt; -24 test.
	/// </summary>
	Vector3 FindNearestSpawn()
	{
		float closest = 99999.0f, cur;
		GameObject closestone = null;
		GameObject[] allspawns = GameObject.FindGameObjectsWithTag("Respawn");
		foreach(GameObject spawn in allspawns)
		{
			if(!spawn.renderer.isVisible ||  maxdist >= 540 || firedbullet)
			{
				cur = Vector3.Distance(spawn.transform.position, player.position);
				if((cur < closest) && cur > 8.0f)
				{
					closestone = spawn;
					closest = cur;
				}
			}
		}
		if(closestone != null)
			return closestone.transform.position;
		else
			return new Vector3(-25.0f, -10.0f, -10.0f);
	}
	
	/// <summary>
	/// Carves one random walk. dir is the side the walk entered by (0 for a fresh start, 1 north, 2
	/// south, 3 east, 4 west), and that side is opened first. A random in-bounds side other than
	/// dir is opened next. An unbuilt neighbour there is entered by recursion from the opposite
	/// side, while a built one gets its matching side opened and the walk stops, so every passage
	/// is open on both sides. Each recursion builds a new cell, so depth is at most 225.
	/// </summary>
	void BuildPart(int i, int j, int dir)
	{
		int bi = 0, bj = 0, nextdir = 0;
		Maze[i, j].built = true;
		Maze[i, j].which = (int) (Random.value * 6);
		
		switch(dir)
		{
			case (0):
			break;
			
			case (1):
			Maze[i, j].north = true;
			break;
			
			case (2):
			Maze[i, j].south = true;
			break;
			
			case (3):
			Maze[i, j].east = true;
			break;
			
			case (4):
			Maze[i, j].west = true;
			break;
		}
		
		do
		{
			// An off-grid roll becomes 0, and both it and a roll back through dir repeat the loop;
			// even a corner leaves one choice.
			nextdir = (int) (Random.value * 4) + 1;
			switch(nextdir)
			{
				case (1):
				if(j >= 14)
					nextdir = 0;
				else
				{
					bi = i;
					bj = j + 1;
				}
				break;
				
				case (2):
				if(j <= 0)
					nextdir = 0;
				else
				{
					bi = i;
					bj = j - 1;
				}
				break;
				
				case (3):
				if(i >= 14)
					nextdir = 0;
				else
				{
					bi = i + 1;
					bj = j;
				}
				break;
				
				case (4):
				if(i <= 0)
					nextdir = 0;
				else
				{
					bi = i - 1;
					bj = j;
				}
				break;
			}
		}while(nextdir == dir || nextdir == 0);
		
		// Flips nextdir to the side the neighbour is entered by: going north from 3,5 opens 3,5
		// north and enters 3,6 from south (2).
		switch(nextdir)
		{
			case (1):
			Maze[i, j].north = true;
			nextdir = 2;
			break;
			
			case (2):
			Maze[i, j].south = true;
			nextdir = 1;
			break;
			
			case (3):
			Maze[i, j].east = true;
			nextdir = 4;
			break;
			
			case (4):
			Maze[i, j].west = true;
			nextdir = 3;
			break;
		}
		
		// A walk may end on a cell it built itself, leaving a cut-off piece; BuildMaze's flow pass
		// joins it later.
		if(!Maze[bi, bj].built)
		{
			BuildPart(bi, bj, nextdir);
		}
		else
		{
			switch(nextdir)
			{
				case (1):
				Maze[bi, bj].north = true;
				nextdir = 2;
				break;
				
				case (2):
				Maze[bi, bj].south = true;
				nextdir = 1;
				break;
				
				case (3):
				Maze[bi, bj].east = true;
				nextdir = 4;
				break;
				
				case (4):
				Maze[bi, bj].west = true;
				nextdir = 3;
				break;
			}
		}
	}
	
	bool MazeDone()
	{
		for(int i=0; i<=14; ++i)
		{
			for(int j=0; j<=14; ++j)
			{
				if(!Maze[i, j].built)
					return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Places a spawn point 10 units toward each open side at height 2, then removes the prefab's
	/// wall child for each open side.
	/// </summary>
	void AssembleMaze(int i, int j)
	{
		Maze[i, j].parts = Instantiate(MazeParts[Maze[i, j].which], new Vector3(i*40, 0, j*40), Quaternion.identity) as GameObject;
		if(Maze[i, j].north)
		{
			Instantiate(spawnpoint, new Vector3(i*40, 2.0f, j*40+10.0f), Quaternion.identity);
		}
		if(Maze[i, j].south)
		{
			Instantiate(spawnpoint, new Vector3(i*40, 2.0f, j*40-10.0f), Quaternion.identity);
		}
		if(Maze[i, j].east)
		{
			Instantiate(spawnpoint, new Vector3(i*40+10.0f, 2.0f, j*40), Quaternion.identity);
		}
		if(Maze[i, j].west)
		{
			Instantiate(spawnpoint, new Vector3(i*40-10.0f, 2.0f, j*40), Quaternion.identity);
		}

		
		// Destroy is deferred to the end of the frame, so childCount and the child indices stay
		// stable through this loop.
		for(int k=0; k<Maze[i, j].parts.transform.childCount; ++k)
		{
			if(Maze[i, j].parts.transform.GetChild(k).tag == "NorthWall")
			{
				if(Maze[i, j].north)
				{
					DestroyObject(Maze[i, j].parts.transform.GetChild(k).gameObject);
				}
			}
			else if(Maze[i, j].parts.transform.GetChild(k).tag == "SouthWall")
			{
				if(Maze[i, j].south)
				{
					DestroyObject(Maze[i, j].parts.transform.GetChild(k).gameObject);
				}
			}
			else if(Maze[i, j].parts.transform.GetChild(k).tag == "EastWall")
			{
				if(Maze[i, j].east)
				{
					DestroyObject(Maze[i, j].parts.transform.GetChild(k).gameObject);
				}
			}
			else if(Maze[i, j].parts.transform.GetChild(k).tag == "WestWall")
			{
				if(Maze[i, j].west)
				{
					DestroyObject(Maze[i, j].parts.transform.GetChild(k).gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Flood fill through open sides. A neighbour is marked before any recursion, so it is entered
	/// only once. There are no bounds checks, so every open side must lead to a cell in the grid.
	/// </summary>
	void SpreadFlow(int i, int j)
	{
		bool downn = false, downs = false, downe = false, downw = false;
		
		if(Maze[i, j].north)
		{
			if(!Maze[i, j+1].flow)
			{
				Maze[i, j+1].flow = true;
				downn = true;
			}
		}
		if(Maze[i, j].south)
		{
			if(!Maze[i, j-1].flow)
			{
				Maze[i, j-1].flow = true;
				downs = true;
			}
		}
		
		if(Maze[i, j].east)
		{
			if(!Maze[i+1, j].flow)
			{
				Maze[i+1, j].flow = true;
				downe = true;
			}
		}
		if(Maze[i, j].west)
		{
			if(!Maze[i-1, j].flow)
			{
				Maze[i-1, j].flow = true;
				downw = true;
			}
		}
		
		if(downn)
			SpreadFlow(i, j+1);
		if(downs)
			SpreadFlow(i, j-1);
		if(downe)
			SpreadFlow(i+1, j);
		if(downw)
			SpreadFlow(i-1, j);
	}
	
	/// <summary>
	/// Returns true while any cell is unreached, joining each such cell to a reached neighbour on
	/// both sides; BuildMaze refills and calls it again until it returns false.
	/// </summary>
	bool CheckFlow()
	{
		int i, j;
		bool deadend = false;
		for(i=0; i<=14; ++i)
		{
			for(j=0; j<=14; ++j)
			{
				if(!Maze[i, j].flow)
				{
					deadend = true;
					// The else-if chain opens the first closed in-bounds side whose neighbour is
					// reached; a cell with no reached neighbour waits for a later pass.
					if(!Maze[i, j].north && j < 14 && Maze[i, j+1].flow)
					{
						Maze[i, j].north = true;
						Maze[i, j+1].south = true;
					}
					else if(!Maze[i, j].south && j > 0 && Maze[i, j-1].flow)
					{
						Maze[i, j].south = true;
						Maze[i, j-1].north = true;
					}
					else if(!Maze[i, j].east && i < 14 && Maze[i+1, j].flow)
					{
						Maze[i, j].east = true;
						Maze[i+1, j].west = true;
					}
					else if(!Maze[i, j].west && i > 0 && Maze[i-1, j].flow)
					{
						Maze[i, j].west = true;
						Maze[i-1, j].east = true;
					}
				}
			}
		}
		return deadend;
	}

	/// <summary>
	/// Polls every 0.1 s until game over. A new maxdist dims the flashlight to 0.5 at 400 units,
	/// takes the ambient colour from 0.03125 to 0 by 250, and brings this object's audio to full
	/// volume at 400. (600, 0, 560) is where cell 15,14 would sit, just past the exit on 14,14;
	/// within 40 units of it the glow shows, and within 4 the game is won.
	/// </summary>
	IEnumerator IncreaseDistance()
	{
		float colorcalc, endcalc;
		do
		{
			if(Vector3.Distance(player.position, new Vector3(0, 0, 0)) > maxdist)
			{
				maxdist = Vector3.Distance(player.position, new Vector3(0, 0, 0));
				flashlight.intensity = 1.0f - (maxdist/800.0f);
				colorcalc = 0.03125f - (maxdist/8000.0f);
				RenderSettings.ambientLight = new Color(colorcalc, colorcalc, colorcalc);
				cam.backgroundColor = new Color(colorcalc, colorcalc, colorcalc);
				ocl.backgroundColor = new Color(colorcalc, colorcalc, colorcalc);
				ocr.backgroundColor = new Color(colorcalc, colorcalc, colorcalc);
				audio.volume = (maxdist/400.0f);
			}
			endcalc = Vector3.Distance(player.position, new Vector3(600, 0, 560));
			if(endcalc <= 40)
			{
				glowy.enabled = true;
				// Example: 40 units gives -1, 24 gives 0 and 8 gives 1.
				glowy.glowIntensity = (24-endcalc)/16;
				if(endcalc < 4)
				{
					player.position = new Vector3(-80, 1.01f, -80);
					RenderSettings.ambientLight = new Color(0, 0, 0);
					flashlight.enabled = false;
					nearby.enabled = false;
					gameover = true;
					youwin = true;
				}
			}
			else
			{
				glowy.glowIntensity = 0;
				glowy.enabled = false;
			}
			yield return new WaitForSeconds(0.1f);
		}while(!gameover);
	}
	
	/// <summary>
	/// Runs as a coroutine so generation spreads over frames behind the LOADING label, and it also
	/// yields every 1000 failed picks. Walks start from random unbuilt cells until all cells are
	/// built, and the flow pass repeats from 0,0 until all are reached. One cell is then
	/// instantiated per frame, and only after that is the player placed and donebuilding set.
	/// </summary>
	IEnumerator BuildMaze()
	{
		int i, j, attempts = 0;

		do
		{
			do
			{
				i = (int) (Random.value * 15);
				j = (int) (Random.value * 15);
				attempts++;
				if(attempts == 1000)
				{
					attempts = 0;
					yield return 0;
				}
			}while(Maze[i, j].built);
			attempts = 0;
			BuildPart(i, j, 0);
			yield return 0;
		}while(!MazeDone());
		do
		{
			for(i = 0; i<=14; ++i)
			{
				for(j = 0; j<=14; ++j)
				{
					if(i == 0 && j == 0)
						Maze[0, 0].flow = true;
					else
						Maze[i, j].flow = false;
				}
			}
			SpreadFlow(0, 0);
			yield return 0;
		}while(CheckFlow());
		Maze[0, 0].which = 1;
		// Opened after the flow pass; this is the way out to the win point in IncreaseDistance.
		Maze[14, 14].east = true;
		for(i=0; i<=14; ++i)
		{
			for(j=0; j<=14; ++j)
			{
				AssembleMaze(i, j);
				yield return 0;
			}
		}
		player.position = new Vector3(0, 1.01f, 0);
		flashlight.enabled = true;
		nearby.enabled = true;
		StartCoroutine("IncreaseDistance");
		donebuilding = true;
	}
	
	/// <summary>
	/// Reads usevr (stored as 1) and keeps either the single camera and gun1, or the ocl and ocr
	/// cameras, altflashlight and gun2. Every Section must exist before BuildMaze runs, because the
	/// array starts full of nulls.
	/// </summary>
	void Start()
	{
		Screen.lockCursor = true;
		if(PlayerPrefs.GetInt("usevr", 0) == 1)
		{
			usevr = true;
		}
		if(usevr)
		{
			cam.enabled = false;
			ocl.enabled = true;
			ocr.enabled = true;
			flashlight = altflashlight;
			oculus.enabled = true;
			oculus.NearClipPlane = 0.01f;
			oculus.FarClipPlane = 400;
			DestroyObject(gun1);
		}
		else
		{
			DestroyObject(gun2);
		}
		for(int i=0; i<=14; ++i)
		{
			for(int j=0; j<=14; ++j)
			{
				Maze[i, j] = new Section();
			}
		}
		StartCoroutine("BuildMaze");	
	}

	/// <summary>
	/// In VR each label and button is drawn twice, at a quarter and at three quarters of the screen
	/// width; the buttons wait for playagain.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = gooey;
		if(!donebuilding)
		{
			if(usevr)
			{
				GUI.Label(new Rect(Screen.width/4, Screen.height/2 - 25, 100, 50), "LOADING...");
				GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2 - 25, 100, 50), "LOADING...");
			}
			else
			{
				GUI.Label(new Rect(Screen.width/2 - 50, Screen.height/2 - 25, 100, 50), "LOADING...");
			}
		}
		else if(gameover)
		{
			// At 50 fixed steps per second, totaltime 7625 gives 2 min and 1625/50 = 32 sec.
			int mins = totaltime/3000, secs = (totaltime%3000)/50;
			if(youwin)
			{
				if(usevr)
				{
					GUI.Label(new Rect(Screen.width/4, Screen.height/2 - 75, 100, 100), "You win!\n\nYour total time is\n" + mins + " min " + secs + " sec.");
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2 - 75, 100, 100), "You win!\n\nYour total time is\n" + mins + " min " + secs + " sec.");
				}
				else
				{
					GUI.Label(new Rect(Screen.width/2 - 50, Screen.height/2 - 75, 100, 100), "You win!\n\nYour total time is\n" + mins + " min " + secs + " sec.");
				}
			}
			else if(frombehind)
			{
				if(usevr)
				{
					GUI.Label(new Rect(Screen.width/4, Screen.height/2 - 75, 100, 100), "You were killed from behind...\n\nYour total time is\n" + mins + " min " + secs + " sec.");
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2 - 75, 100, 100), "You were killed from behind...\n\nYour total time is\n" + mins + " min " + secs + " sec.");
				}
				else
				{
					GUI.Label(new Rect(Screen.width/2 - 50, Screen.height/2 - 75, 100, 100), "You were killed from behind...\n\nYour total time is\n" + mins + " min " + secs + " sec.");
				}
			}
			else
			{
				if(usevr)
				{
					GUI.Label(new Rect(Screen.width/4, Screen.height/2 - 75, 100, 100), "You are dead...\n\nYour total time is\n" + mins + " min " + secs + " sec.");
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2 - 75, 100, 100), "You are dead...\n\nYour total time is\n" + mins + " min " + secs + " sec.");
				}
				else
				{
					GUI.Label(new Rect(Screen.width/2 - 50, Screen.height/2 - 75, 100, 100), "You are dead...\n\nYour total time is\n" + mins + " min " + secs + " sec.");
				}
			}
			if(playagain)
			{
				if(usevr)
				{
					if(GUI.Button(new Rect(Screen.width/4-50, Screen.height/2 + 25, 100, 50), "Play Again") || GUI.Button(new Rect(Screen.width/4*3-150, Screen.height/2 + 25, 100, 50), "Play Again"))
					{
						Application.LoadLevel(0);
					}
					if(GUI.Button(new Rect(Screen.width/4+50, Screen.height/2 + 25, 100, 50), "Quit") || GUI.Button(new Rect(Screen.width/4*3-50, Screen.height/2 + 25, 100, 50), "Quit"))
					{
						Application.Quit();
					}
				}
				else
				{
					if(GUI.Button(new Rect(Screen.width/2 - 100, Screen.height/2 + 25, 100, 50), "Play Again"))
					{
						Application.LoadLevel(0);
					}
					if(GUI.Button(new Rect(Screen.width/2, Screen.height/2 + 25, 100, 50), "Quit"))
					{
						Application.Quit();
					}
				}
			}
		}
	}

	void Update()
	{
		if(donebuilding && !gameover)
		{
			fogcloud.transform.position = player.position;
			
			if(Input.GetButtonDown("Fire"))
			{
				Screen.lockCursor = true;
				if(firedbullet)
				{
					AudioSource.PlayClipAtPoint(empty, player.position);
				}
				else
				{
					AudioSource.PlayClipAtPoint(gunshot, player.position);
					firedbullet = true;
					nearby.intensity = 2;
					if(usevr)
					{
						flash2.Play();
						smoke2.Play();
					}
					else
					{
						flash.Play();
						smoke.Play();
					}
					// The shot counts only with a death wraith present and the ray straight ahead
					// of the main camera striking a Death-tagged collider; wraithshot then halts
					// spawning for 3000 fixed steps.
					if(dactive != null)
					{
						RaycastHit hit = new RaycastHit();
						Ray theray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
						if(Physics.Raycast(theray, out hit))
						{
							if(hit.collider.gameObject.tag == "Death")
							{
								AudioSource.PlayClipAtPoint(shsound[7], player.position);
								dactive.decay = true;
								wraithshot = 3000;
							}
						}
					}
				}
			}
		}
		
		if(Input.GetKeyDown("escape"))
		{
			Application.Quit();
		}
		if(Input.GetButton("Coordinates") && firedbullet)
		{
			// Adding 20 before dividing by 40 picks the cell whose span holds the player: x = 95
			// gives cell 2 and a marker x of -0.5, and cells 0 to 14 map to -0.7 to 0.7.
			mappos.localPosition = new Vector3(-0.7f + 0.1f*(int)((player.position.x + 20)/40), -0.7f + 0.1f*(int)((player.position.z + 20)/40), -0.001f);
			if(usevr)
			{
				map.position = mapanchor2.position;
				map.rotation = mapanchor2.rotation;
			}
			else
			{
				map.position = mapanchor1.position;
				map.rotation = mapanchor1.rotation;
			}
		}
		else
		{
			map.position = new Vector3(0, -100, 0);
		}
		if(Input.GetMouseButtonDown(2))
		{
			OVRDevice.ResetOrientation(0);
		}
	}

	void FixedUpdate()
	{	
		if(firedbullet)
		{
			// flashcd runs from 5 toward 0 after the shot, and at 1, four steps in, the muzzle
			// light drops to 0.05.
			if(flashcd > 0)
			{
				flashcd--;
				if(flashcd == 1)
				{
					nearby.intensity = 0.05f;
				}
			}
		}
		if(donebuilding && !gameover)
		{
			totaltime++;
			// A footstep plays every 20 steps of movement at a pitch of 1.5 to 2; standing still
			// resets the count.
			if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
			{
				footcount--;
				if(footcount <= 0)
				{
					footcount = 20;
					footstep.pitch = Random.value / 2 + 1.5f;
					footstep.Play();
				}
			}
			else
			{
				footcount = 20;
			}

			if(firedbullet)
			{
				if(uhoh.volume < 1)
				{	
					uhoh.volume += 0.001f;
				}
			}
			if(wraithshot <= 0)
			{
				spawnchance--;
				if(spawnchance <= 0)
				{
					spawnchance = (int) (Random.value * 200) + 100;
					float whichspawn;
					Vector3 spawnpoint;
					if(firedbullet)
					{
						whichspawn = Random.value * 800;
					}
					else
					{
						whichspawn = Random.value * 1600;
					}
					// A roll below 3/4 of maxdist makes something appear: below 3/40 it is the
					// death wraith if none is active, otherwise a shadow. A roll below twice
					// maxdist only plays a sound. With maxdist 400 before firing (roll up to
					// 1600), an appearance has a 300/1600 = 18.75% chance, the death wraith
					// 30/1600 ≈ 1.9% and a sound only 500/1600 = 31.25%. The halved range after
					// firing doubles each chance.
					if(whichspawn < maxdist*3/4)
					{
						spawnpoint = FindNearestSpawn();
						if(spawnpoint.x > -24)
						{
							if(whichspawn < maxdist*3/40 && dactive == null)
							{
								GameObject newdeath = Instantiate(death, spawnpoint, Quaternion.identity) as GameObject;
								Instantiate(poof, spawnpoint, Quaternion.identity);
								// dactive holds at most one death wraith, and DeathScript clears
								// it once the wraith fades out.
								dactive = newdeath.GetComponent<DeathScript>();
							}
							else
							{
								Instantiate(shadow, spawnpoint, Quaternion.identity);
								Instantiate(poof, spawnpoint, Quaternion.identity);
							}
							AudioSource.PlayClipAtPoint(shsound[(int) (Random.value*6)], spawnpoint);
						}
					}
					else if(whichspawn < maxdist*2)
					{
						spawnpoint = FindNearestSpawn();
						AudioSource.PlayClipAtPoint(shsound[(int) (Random.value*6)], spawnpoint);
					}
				}
			}
			else
			{
				wraithshot--;
			}
		}
		else if(gameover)
		{
			// For 125 steps after game over the cursor is unlocked; then the player is moved away,
			// the scene is darkened and playagain is set.
			if(countdown > 0)
			{
				countdown--;
				Screen.lockCursor = false;
				if(countdown <= 0)
				{
					player.position = new Vector3(-80, 1.01f, -80);
					RenderSettings.ambientLight = new Color(0, 0, 0);
					flashlight.enabled = false;
					nearby.enabled = false;
					playagain = true;
				}
			}
		}
	}
}
