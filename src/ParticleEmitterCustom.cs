/*
 * Spawns a burst on start: the object turns to a random angle and creates one big, four medium and
 * six small explosion prefabs at its position, each with its own random rotation, then destroys
 * itself after five seconds.
 */
using UnityEngine;

public class ParticleEmitterCustom : MonoBehaviour
{
	public GameObject bigExplosion;
	public GameObject mediumExplosion;
	public GameObject smallExplosion;
	// Use this for initialization
	void Start()
	{
		transform.rotation = getRandomAngle();
		createBigExplosion();
		createMediumExplosion();
		createMediumExplosion();
		createSmallExplosion();
		createSmallExplosion();
		createSmallExplosion();
		createMediumExplosion();
		createMediumExplosion();
		createSmallExplosion();
		createSmallExplosion();
		createSmallExplosion();
		Invoke("destroyGameObject", 5);
	}

	public void createBigExplosion()
	{
		Instantiate(bigExplosion, transform.position, getRandomAngle());
	}

	public void createMediumExplosion()
	{
		Instantiate(mediumExplosion, transform.position, getRandomAngle());
	}

	public void createSmallExplosion()
	{
		Instantiate(smallExplosion, transform.position, getRandomAngle());
	}

	Quaternion getRandomAngle()
	{
		// The integer Range overload gives whole degrees from 0 to 359.
		return Quaternion.Euler(0, 0, Random.Range(0, 360));
	}

	public void destroyGameObject()
	{
		Destroy(gameObject);
	}
}
