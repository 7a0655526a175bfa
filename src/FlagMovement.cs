/*
 * Tracks a team's flag: it turns toward its direction of travel, drops a fading trail copy every
 * frame, follows whichever opposing player holds it, and snaps back to originalPosition when that
 * player lets go, which getHeld detects.
 */
using UnityEngine;

public class FlagMovement : MonoBehaviour
{
	public GameObject flagPrefab;
	public Color flagColor;
	Vector3 lastPosition;
	public Vector3 originalPosition;
	GameObject playerWithFlag;
	public bool redFlag;
	public LayerMask flagLayerMask;

	// Update is called once per frame
	void Update()
	{
		Vector3 currentPosition = transform.position;
		// Heading changes only after moving more than 0.3 on an axis, so a move from (0,0) to
		// (0,0.5) gives an Atan2 angle of 90 degrees.
		if (Mathf.Abs(currentPosition.x - lastPosition.x) > .3f || Mathf.Abs(currentPosition.y - lastPosition.y) > .3f)
		{
			float angle = Mathf.Atan2(currentPosition.y - lastPosition.y, currentPosition.x - lastPosition.x) * 180 / Mathf.PI;
			transform.rotation = Quaternion.Euler(0, 0, angle);
			lastPosition = currentPosition;
		}

		GameObject flag = Instantiate(flagPrefab, transform.position, transform.rotation) as GameObject;
		flag.transform.localScale = transform.localScale;
		flag.GetComponent<FadesOut>().setColor(flagColor);

		if (playerWithFlag == null)
		{
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			for (int i = 0; i < players.Length; i++)
			{
				FlagPositionSync flagState = players[i].GetComponent<FlagPositionSync>();
				// Picks a player whose team differs from this flag's color and who holds a flag;
				// if several match, the last one found wins.
				if (flagState.onRedTeam ^ redFlag && flagState.hasFlag)
				{
					playerWithFlag = players[i];
					transform.position = players[i].transform.position;
				}
			}
		}
		else
		{
			transform.position = playerWithFlag.transform.position;
			if (!playerWithFlag.GetComponent<FlagPositionSync>().hasFlag)
			{
				playerWithFlag = null;
				transform.position = originalPosition;
			}
		}

	}

	public bool getHeld()
	{
		Vector3 myPosition = transform.position;
		return !(Mathf.Abs(myPosition.x - originalPosition.x) < .001f && Mathf.Abs(myPosition.y - originalPosition.y) < .001f);
	}
}
