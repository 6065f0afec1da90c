using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameStates
{
	/// <summary>
	/// The main menu window with the profile slots; back closes a window over it, else lets the app quit.
	/// </summary>
	class State_MainMenu : GameState
	{
		public override void activate(object[] args)
		{
			// A test run's game scene holds its own GameManager: the boot scene takes the place of
			// every scene loaded, as a launch from boot, and its GameManager opens the menu.
			if (GameWorld.S != null && GameWorld.S.testRun)
			{
				SceneManager.LoadScene("boot");
				return;
			}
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
