/*
 * Destroys its game object secondsToDieAfter seconds after Start runs.
 */
using UnityEngine;

public class DiesOverTime : MonoBehaviour
{
	public float secondsToDieAfter;

	void Start()
	{
		Invoke("destroyGameObject", secondsToDieAfter);
	}


	public void destroyGameObject()
	{
		Destroy(gameObject);
	}
}
