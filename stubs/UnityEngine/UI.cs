// Stand-in for Unity's UI module (UnityEngine.UI): a Text holds its string and a Button whether it
// can be pressed; nothing is drawn.
namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}
