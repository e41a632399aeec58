// Stand-in for Unity's UI components that the game's scripts use: Image, Text and Button.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);
		public float fillAmount = 1f;
	}

	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Button : MonoBehaviour
	{
	}
}
