// Stand-in for Unity's UI components (UnityEngine.UI): not Unity, plain components that hold what
// src/ sets on them; Game/ prints them.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color(0, 0, 0);
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
