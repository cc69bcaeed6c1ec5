/*
 * Removes each poof effect object once its particle system has stopped.
 */
using UnityEngine;

public class PoofScript : MonoBehaviour {
	
	void Update()
	{
		if(particleSystem.isStopped)
			DestroyObject(gameObject);
	}
}
