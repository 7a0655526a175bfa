/*
 * Loads the scene named in levelToLoad as soon as the shared InputController reports any key
 * pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchesSceneOnButtonPress : MonoBehaviour {
	public string levelToLoad;
	private InputController inputController;

	// Use this for initialization
	public void Start () {
		inputController = GameObject.Find("GameController").GetComponent<InputController>();
	}

	void Update() {
		if (inputController.getAnyKeyPressed ()) {
			SceneManager.LoadScene(levelToLoad);
		}
	}

}
