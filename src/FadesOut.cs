/*
 * Lowers the sprite's alpha by 0.1 every frame and destroys the object once faded; setColor resets
 * the tint at full opacity.
 */
using UnityEngine;

public class FadesOut : MonoBehaviour
{
	SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update()
	{
		Color color = spriteRenderer.color;
		spriteRenderer.color = new Color(color.r, color.g, color.b, color.a - .1f);
		// Tests the alpha read before the decrement, so starting from 1 the object goes on roughly
		// the tenth frame.
		if (color.a <= .11f)
		{ Destroy(gameObject); }
	}

	public void setColor(Color color)
	{
		if (spriteRenderer == null)
		{ Start(); }
		spriteRenderer.color = new Color(color.r, color.g, color.b);
	}
}
