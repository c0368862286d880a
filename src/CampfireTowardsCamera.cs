/*
 * Turns this object to face the Main Camera every frame.
 */
using UnityEngine;

public class CampfireTowardsCamera : MonoBehaviour
{
	public Transform target;

	private void Start()
	{
		target = GameObject.Find("Main Camera").transform;
	}

	private void Update()
	{
		transform.LookAt(target);
	}
}
