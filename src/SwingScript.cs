/*
 * Runs a title screen. FixedUpdate fades in the music and a light while swinging this object back
 * and forth around its vertical axis. Once the fade is done it sets fadein, and OnGUI then steps
 * the player through three text pages with one button before loading the next scene. OnGUI
 * advances firstclick and secondclick, and it keeps either the flat camera or the VR camera rig
 * enabled to match the usevr toggle. Start restores the VR choice that the last button press
 * saved.
 */
using UnityEngine;

public class SwingScript : MonoBehaviour {
	/// <summary>
	/// True while the yaw is in [0, 90); FixedUpdate then lowers swingamt so the swing turns back.
	/// </summary>
	public bool swingleft;
	public bool firstclick;
	public bool secondclick;
	/// <summary>
	/// Degrees of yaw added each fixed step; it changes by 0.0003 per step, like the velocity of a
	/// pendulum.
	/// </summary>
	public float swingamt = .02f;
	/// <summary>
	/// Set by FixedUpdate once the music volume reaches 1; OnGUI draws nothing until then.
	/// </summary>
	public bool fadein = false;
	public AudioSource theme;
	public GUISkin gooey;
	public bool usevr;
	public Camera cam;
	/// <summary>
	/// Left and right eye cameras, enabled together with oculus in place of cam when VR is on.
	/// </summary>
	public Camera ocl;
	public Camera ocr;
	public OVRCameraController oculus;

	void OnGUI()
	{
		GUI.skin = gooey;
		// Holds the toggle state from before this pass, so a change made by either toggle below
		// swaps the cameras once.
		bool wasvr = usevr;

		if (fadein) {
			bool option1;
			string value = "Ok";

			if (firstclick) {
				if (secondclick) {
					value = "Play";
				}
				else {
					value = "Next";
				}
			}

			// In VR every element is drawn twice, centred near a quarter and three quarters of the
			// screen width, one copy per eye; a press on either button counts as a click.
			if(usevr)
			{
				option1 = GUI.Button(new Rect(Screen.width/4,Screen.height/4*3-25, 100, 50), value);
				bool option2 = GUI.Button(new Rect(Screen.width/4*3-100,Screen.height/4*3-25, 100, 50), value);
				if(option2)
				{
					option1 = true;
				}
			}
			else
			{
				option1 = GUI.Button(new Rect(Screen.width/2-50, Screen.height/4*3-25, 100, 50), value);
			}

			// Each click moves on one page: the first turns off the light, the second shows the
			// tips page, and the third stores the VR choice for the next scene and loads scene
			// index 1.
			if (option1) {
				if (firstclick) {
					if (secondclick) {
						if(usevr)
						{
							PlayerPrefs.SetInt("usevr",1);
						}
						else
						{
							PlayerPrefs.SetInt("usevr",0);
						}
						Application.LoadLevel(1);
					}
					else {
						secondclick = true;
					}
				}
				else {
					firstclick = true;
					this.light.enabled = false;
				}
			}

			if (firstclick) {
				if (secondclick) {
					if(usevr)
					{
						GUI.Label(new Rect(Screen.width/4-100,Screen.height/2-75,300,150),"Watch your back, as the wraith will attempt to sneak up behind you early on in the game.\n\nAfter firing your bullet, you can right click to see a map.\n\n(When using the Oculus Rift, click the middle mouse button to reorient the camera.)");
						GUI.Label(new Rect(Screen.width/4*3-200,Screen.height/2-75,300,150),"Watch your back, as the wraith will attempt to sneak up behind you early on in the game.\n\nAfter firing your bullet, you can right click to see a map.\n\n(When using the Oculus Rift, click the middle mouse button to reorient the camera.)");
						// Both toggles share usevr, so a click on either flips it, and the second
						// toggle then draws the new value.
						usevr = GUI.Toggle(new Rect(Screen.width/4-25, Screen.height/4*3-50, 150, 25), usevr, "Use Oculus Rift");
						usevr = GUI.Toggle(new Rect(Screen.width/4*3-125, Screen.height/4*3-50, 150, 25), usevr, "Use Oculus Rift");
					}
					else
					{
						GUI.Label(new Rect(Screen.width/2-150,Screen.height/2-75,300,150),"Watch your back, as the wraith will attempt to sneak up behind you early on in the game.\n\nAfter firing your bullet, you can right click to see a map.\n\n(When using the Oculus Rift, click the middle mouse button to reorient the camera.)");
						usevr = GUI.Toggle(new Rect(Screen.width/2-75, Screen.height/4*3-50, 150, 25), usevr, "Use Oculus Rift");
					}
				}
				else {
					if(usevr)
					{
						GUI.Label(new Rect(Screen.width/4-100,Screen.height/2-75,300,150),"Your goal is to make it to the end of the maze, avoiding the wraith inhabiting it.  Shooting the wraith will remove it for one minute.\n\nYou only get one bullet for your gun, and the wraith sends false shadows after you, so make it count and shoot at only the real wraith.");
						GUI.Label(new Rect(Screen.width/4*3-200,Screen.height/2-75,300,150),"Your goal is to make it to the end of the maze, avoiding the wraith inhabiting it.  Shooting the wraith will remove it for one minute.\n\nYou only get one bullet for your gun, and the wraith sends false shadows after you, so make it count and shoot at only the real wraith.");
						usevr = GUI.Toggle(new Rect(Screen.width/4-25, Screen.height/4*3-50, 150, 25), usevr, "Use Oculus Rift");
						usevr = GUI.Toggle(new Rect(Screen.width/4*3-125, Screen.height/4*3-50, 150, 25), usevr, "Use Oculus Rift");
					}
					else
					{
						GUI.Label(new Rect(Screen.width/2-150,Screen.height/2-75,300,150),"Your goal is to make it to the end of the maze, avoiding the wraith inhabiting it.  Shooting the wraith will remove it for one minute.\n\nYou only get one bullet for your gun, and the wraith sends false shadows after you, so make it count and shoot at only the real wraith.");
						usevr = GUI.Toggle(new Rect(Screen.width/2-75, Screen.height/4*3-50, 150, 25), usevr, "Use Oculus Rift");
					}
				}

				// Cameras are swapped only on the pages after the first, because only those pages
				// show the toggles.
				if (usevr != wasvr) {
					if (usevr)
					{
						cam.enabled = false;
						oculus.enabled = true;
						ocl.enabled = true;
						ocr.enabled = true;
					}
					else
					{
						cam.enabled = true;
						oculus.enabled = false;
						ocl.enabled = false;
						ocr.enabled = false;
					}
				}
			}
			else {
				// The first page, before any click, shows the credits.
				if(usevr)
				{
					GUI.Label(new Rect(Screen.width/4-50,Screen.height/6-50,200,100),"Created by: Jordan Vale\nWraith model by: Casey Moss");
					GUI.Label(new Rect(Screen.width/4*3-150,Screen.height/6-25,200,50),"Created by: Jordan Vale\nWraith model by: Casey Moss");
				}
				else
				{
					GUI.Label(new Rect(Screen.width/2-100,Screen.height/6-50,200,100),"Created by: Jordan Vale\nWraith model by: Casey Moss");
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		// Restores the VR choice saved by OnGUI; with no saved value, the cameras stay as the
		// scene set them.
		if(PlayerPrefs.GetInt("usevr",0)==1)
		{
			usevr =true;
			cam.enabled = false;
			oculus.enabled = true;
			ocl.enabled = true;
			ocr.enabled = true;
		}
		oculus.BackgroundColor = new Color(0,0,0);
	}
	
	void FixedUpdate () {
		if (!fadein) {
			// Volume rises by 0.01 per fixed step, so from silence it reaches 1 after 100 steps (2
			// seconds at Unity's default 0.02 s step); the light brightens by the same amount each
			// step.
			theme.volume += .01f;
			this.light.intensity+=.01f;
			if (theme.volume >= 1) {
				fadein = true;
			}
		}
		
		transform.Rotate(new Vector3(0, swingamt, 0));
		
		// Unity reports eulerAngles.y in [0, 360), so a yaw that drops below 0 wraps to near 360
		// and falls into the second check.
		if (transform.eulerAngles.y < 90) {
			if (transform.eulerAngles.y >= 0) {
				if (!swingleft) {
					swingleft = true;
				}
			}
		}
		if (transform.eulerAngles.y >= 90 || transform.eulerAngles.y < 0) {
			if (swingleft) {
				swingleft = false;
			}
		}
		
		// This pushes the yaw back toward the other side. Starting at 0.02 inside [0, 90), the
		// turn slows and stops after about 67 steps, then swings back down past 0. There it wraps,
		// the sign flips, and swingamt grows again, so the object sways around yaw 0.
		if (swingleft) {
			swingamt -= .0003f;
		}
		else {
			swingamt +=.0003f;
		}
	}
}
