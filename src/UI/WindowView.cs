using UnityEngine;

namespace UI
{
	/// <summary>
	/// A window's view: WindowManager.pushWindow opens it with its args; its WindowButtons report
	/// clicks by the button's name.
	/// </summary>
	class WindowView : MonoBehaviour
	{
		public virtual void open(object[] args)
		{
		}

		public virtual void onClick(string button)
		{
		}
	}
}
