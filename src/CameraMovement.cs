/*
 * Each frame eases the camera toward the point the followed player reports, keeping the camera's
 * own depth.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{

	public PlayerMovement toFollow;
	public Vector2 targetLocation;


	public void Update()
	{
		if (toFollow == null)
		{
			return;
		}
		targetLocation = toFollow.getTargetCameraLocation();

		Vector2 myPosition = new Vector2(transform.position.x, transform.position.y);
		// Within one unit it closes 2% of the gap per frame, farther out 3%; e.g. 10 units away it
		// moves 0.3.
		if (Vector2.Distance(myPosition, targetLocation) < 1f)
		{
			myPosition = Vector2.Lerp(myPosition, targetLocation, .02f);
		}
		else
		{
			myPosition = Vector2.Lerp(myPosition, targetLocation, .03f);
		}
		transform.position = new Vector3(myPosition.x, myPosition.y, transform.position.z);


	}
}
