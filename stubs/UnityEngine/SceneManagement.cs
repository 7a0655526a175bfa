// Stand-in for Unity's scene loading (UnityEngine.SceneManagement), so that the game's scripts run here:
// a load takes effect at the end of the frame, and the host builds the scene by its name.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The first load asked for in a frame is the one that happens.
		public static void LoadScene(string sceneName)
		{
			Engine.sceneToLoad ??= sceneName;
		}
	}
}
