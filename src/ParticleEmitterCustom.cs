using UnityEngine;

public class ParticleEmitterCustom : MonoBehaviour
{
	public GameObject bigExplosion;
	public GameObject mediumExplosion;
	public GameObject smallExplosion;
	// Use this for initialization
	void Start()
	{
		// Each piece below gets its own random angle: one big, four medium and six small in all.
		transform.rotation = getRandomAngle();
		createBigExpolsion();
		createMediumExpolsion();
		createMediumExpolsion();
		createSmallExpolsion();
		createSmallExpolsion();
		createSmallExpolsion();
		createMediumExpolsion();
		createMediumExpolsion();
		createSmallExpolsion();
		createSmallExpolsion();
		createSmallExpolsion();
		// Removes the emitter after five seconds; the explosions it spawned stay.
		Invoke("destroyGameObject", 5);
	}

	public void createBigExpolsion()
	{
		Instantiate(bigExplosion, transform.position, getRandomAngle());
	}

	public void createMediumExpolsion()
	{
		Instantiate(mediumExplosion, transform.position, getRandomAngle());
	}

	public void createSmallExpolsion()
	{
		Instantiate(smallExplosion, transform.position, getRandomAngle());
	}

	Quaternion getRandomAngle()
	{
		// Integer overload, so angles are whole degrees from 0 to 359.
		return Quaternion.Euler(0, 0, Random.Range(0, 360));
	}

	public void destroyGameObject()
	{
		Destroy(gameObject);
	}
}
