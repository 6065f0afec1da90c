using UnityEngine;

namespace UI
{
	/// <summary>
	/// A button widget of a window: a tap on it goes to its window by the button's name.
	/// </summary>
	class WindowButton : MonoBehaviour
	{
		void OnClick()
		{
			Debug.Log("Button: " + name);
			GetComponentInParent<WindowView>().onClick(name);
		}
	}
}
