/*
 * Drives the death wraith. Each fixed step it faces the player and moves toward them, and it kills
 * the player within 2.5 units. It fades at 0.01 alpha per step once the player is over 24 units
 * off or ControlScript marks it shot. It moves at 0.16 per step after it has first been seen and
 * until the gun is fired, otherwise at 0.12. A kill counts as from behind when no camera renders
 * the wraith at that moment.
 */
using UnityEngine;

public class DeathScript : MonoBehaviour 
{
	public Material mat = null;
	public Transform player = null;
	public ControlScript cs;
	public bool chasefaster = false, decay = false, cansee = false;
	
	void Start()
	{
		cs = GameObject.FindGameObjectWithTag("GameController").GetComponent<ControlScript>();
		mat = transform.Find("wraith").Find("Cube").renderer.material;
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void OnBecameVisible()
	{
		cansee = true;
		if(!chasefaster)
		{
			chasefaster = true;
			if(Vector3.Distance(player.position, transform.position) < 10)
			{
				AudioSource.PlayClipAtPoint(cs.surprise, transform.position);
			}
			AudioSource.PlayClipAtPoint(cs.shsound[6], transform.position);
		}
	}
	
	void OnBecameInvisible()
	{
		cansee = false;
	}
	
	void FixedUpdate()
	{
		transform.LookAt(player);
		if(Vector3.Distance(player.position, transform.position) > 24)
		{
			decay = true;
		}
		else if(Vector3.Distance(player.position, transform.position) < 2.5f && !decay)
		{
			if(!cansee)
			{
				cs.frombehind = true;
			}
			cs.gameover = true;
			// Moving the player outside the grid puts them over 24 units away, so the next step
			// starts the fade.
			player.position = new Vector3(-80, 1.01f, -80);
			cs.flashlight.enabled = false;
			cs.nearby.enabled = false;
			RenderSettings.ambientLight = new Color(0, 0, 0);
			AudioSource.PlayClipAtPoint(cs.surprise, player.position);
		}
		if(decay)
		{
			mat.color = new Color(0, 0, 0, mat.color.a - 0.01f);
			if(mat.color.a <= 0)
			{
				cs.dactive = null;
				DestroyObject(gameObject);
			}
		}
		else if(chasefaster && !cs.firedbullet)
		{
			transform.Translate(Vector3.forward * 0.16f);
		}
		else
		{
			transform.Translate(Vector3.forward * 0.12f);
		}
		transform.position = new Vector3(transform.position.x, 1.5f, transform.position.z);
	}
}
