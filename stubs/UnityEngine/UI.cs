// Stand-in for Unity's UI (UnityEngine.UI), so that the game's scripts run here: a text and an image
// hold what the HUD sets, and nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour
	{
		public Transform rectTransform => transform;
	}
}
