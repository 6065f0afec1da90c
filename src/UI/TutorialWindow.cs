using common;
using Core;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A tutorial (args: LocDB key of the text, icon name); "Close" returns to the window below.
	/// </summary>
	class TutorialWindow : WindowView
	{
		public UILabel text;
		public UITexture icon;

		public override void open(object[] args)
		{
			text.text = LocDB.Get((string)args[0]);
			icon.changeTexture((string)args[1]);
			Debug.Log("Tutorial: " + text.text);
		}

		public override void onClick(string button)
		{
			GameManager.S.windowManager.closeTop();
		}
	}
}
