using System;

namespace UI
{
	/// <summary>
	/// The in-game HUD: touch area, weapon switch, energy restore and ability buttons.
	/// </summary>
	interface IGameHUD
	{
	}

	/// <summary>
	/// Stack of the windows shown over the current state.
	/// </summary>
	class WindowManager
	{
		public enum Window
		{
			GameTutorial
		}

		public void pushWindow(Window window, params object[] args)
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
