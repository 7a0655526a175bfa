using UnityEngine;
using UnityEngine.SceneManagement;

public class FadesOutOnLoad : MonoBehaviour {
	private int counter;
	private SpriteRenderer spriteRenderer;
	public string levelToLoad;

	// Use this for initialization
	public void Start () {
		spriteRenderer = this.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	public void Update () {
		counter++;
		// The sprite keeps its last alpha from frame 100 to 150, and the scene is loaded from
		// frame 151 on.
		if (counter < 20) {
			//do nothing for first 20 frames
		} else if (counter < 100) {
			// then fadeout to 0 over 80 frames
			float alpha = 1f - (counter - 20f) / 80f;

			spriteRenderer.color = new Color(1, 1, 1, alpha);
		} else if (counter > 150){
			//load the next level
			SceneManager.LoadScene(levelToLoad); 
		}
	}	
}
