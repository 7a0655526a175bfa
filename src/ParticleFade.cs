/*
 * Animates a single particle by frame count: it starts at zero size with random drift and spin,
 * grows to its original x scale, fades out, and is destroyed.
 */
using UnityEngine;

public class ParticleFade : MonoBehaviour
{
	int counter;
	public int startFadeCounter = 30;
	public int endFadeCounter = 45;
	public int fullScaleCounter = 30;
	public float maxStartRotation;
	public float maxStartVelocity;

	SpriteRenderer spriteRenderer;
	Rigidbody2D rBody2d;
	Color originalColor;
	float maxScale;
	// Use this for initialization
	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		originalColor = spriteRenderer.color;
		rBody2d = GetComponent<Rigidbody2D>();
		rBody2d.velocity = new Vector2(Random.Range(-maxStartVelocity, maxStartVelocity), Random.Range(-maxStartVelocity, maxStartVelocity));
		rBody2d.angularVelocity = Random.Range(-maxStartRotation, maxStartRotation);
		// The original x scale becomes the target size for both x and y, while z always ends at 1.
		maxScale = transform.localScale.x;
		transform.localScale = Vector3.zero;
	}

	// Update is called once per frame
	public void Update()
	{
		counter++;
		if (counter > startFadeCounter)
		{
			if (counter > endFadeCounter)
			{
				Destroy(gameObject);
			}
			// With the defaults, counter 40 gives 1 - 10/15, an alpha of 0.333.
			float fadePercent = 1f - (float)(counter - startFadeCounter) / (endFadeCounter - startFadeCounter);
			spriteRenderer.color = new Color(originalColor.r, originalColor.g, originalColor.b, fadePercent);
		}
		if (counter <= fullScaleCounter)
		{
			// With the defaults, counter 15 of 30 gives half size.
			float scaleMultiplier = (float)counter / fullScaleCounter;
			transform.localScale = new Vector3(maxScale * scaleMultiplier, maxScale * scaleMultiplier, 1);
		}
	}
}
