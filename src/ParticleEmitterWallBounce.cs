/*
 * Spawns two copies of the particle prefab at its position on Start, then destroys itself three
 * seconds later.
 */
using UnityEngine;

public class ParticleEmitterWallBounce : MonoBehaviour
{
	public GameObject particle;

	public void Start()
	{
		Instantiate(particle, transform.position, Quaternion.identity);
		Instantiate(particle, transform.position, Quaternion.identity);
		Invoke("destoryGameObject", 3f);
	}

	public void destoryGameObject()
	{
		Destroy(gameObject);
	}


}
