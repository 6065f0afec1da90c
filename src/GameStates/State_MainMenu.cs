using UI;
using UnityEngine;

namespace GameStates
{
	/// <summary>
	/// The main menu window with the profile slots; back closes a window over it, else lets the app quit.
	/// </summary>
	class State_MainMenu : GameState
	{
		public override void activate(object[] args)
		{
			GameManager.S.windowManager.pushWindow(WindowManager.Window.MainMenu);
		}

		public override void deactivate()
		{
			GameManager.S.windowManager.closeAll();
		}

		public override void update(float dt)
		{
		}

		public override bool processBack()
		{
			if (GameManager.S.windowManager.back(true))
			{
				return true;
			}
			Debug.Log("MainMenu: back quits the app");
			return false;
		}
	}
}
