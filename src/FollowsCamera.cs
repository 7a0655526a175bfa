/*
 * Keeps the object centred on the main camera in x and y after all Updates, leaving its depth
 * unchanged.
 */
using UnityEngine;

public class FollowsCamera : MonoBehaviour
{

	Transform toFollow;

	public void Start()
	{
		toFollow = Camera.main.transform;
	}

	public void LateUpdate()
	{
		Vector3 newPosition = new Vector3(toFollow.position.x, toFollow.position.y, transform.position.z);
		transform.position = newPosition;
	}
}
