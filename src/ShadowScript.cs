/*
 * Drives the shadow wraith, which never ends the game. It faces the player and drifts toward them
 * at 0.08 units per step, and it vanishes in a poof if the player comes within 1 unit. It starts
 * to fade once it is first seen or once it is over 10 units off.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour
{
	public Material mat = null;
	public Transform player = null;
	public ControlScript cs;
	public bool decay = false;
	public int decaydelay = 25;
	
	void Start()
	{
		cs = GameObject.FindGameObjectWithTag("GameController").GetComponent<ControlScript>();
		mat = transform.Find("wraith").Find("Cube").renderer.material;
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void OnBecameVisible()
	{
		if(!decay)
		{
			decay = true;
			if(Vector3.Distance(player.position, transform.position) < 10)
			{
				AudioSource.PlayClipAtPoint(cs.surprise, transform.position);
			}
		}
	}
	
	void FixedUpdate()
	{
		transform.LookAt(player);
		if(Vector3.Distance(player.position, transform.position) > 10)
		{
			decay = true;
		}
		else if(Vector3.Distance(player.position, transform.position) < 1)
		{
			Instantiate(cs.poof, transform.position, Quaternion.identity);
			DestroyObject(gameObject);
		}
		transform.Translate(Vector3.forward * 0.08f);
		transform.position = new Vector3(transform.position.x, 1.5f, transform.position.z);
		
		// Fading waits 25 steps, then takes 0.005 alpha per step, about 200 more steps from full
		// opacity.
		if(decay)
		{
			if(decaydelay <= 0)
			{
				mat.color = new Color(0, 0, 0, mat.color.a - 0.005f);
				if(mat.color.a <= 0)
				{
					DestroyObject(gameObject);
				}
			}
			else
			{
				decaydelay--;
			}
		}
	}
}
