using UI;
using UnityEngine.SceneManagement;

namespace GameStates
{
	/// <summary>
	/// After a level: the game scene is unloaded and the intermission window shows the result; back
	/// closes a window over it, else returns to the main menu.
	/// </summary>
	class State_Intermission : GameState
	{
		public override void activate(object[] args)
		{
			// A test run (the game scene started directly) holds the GameManager itself, so it stays.
			if (!GameWorld.S.testRun)
			{
				SceneManager.UnloadSceneAsync("game");
			}
			GameManager.S.windowManager.pushWindow(WindowManager.Window.Intermission);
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
			if (!GameManager.S.windowManager.back(true))
			{
				GameManager.S.switchState(GameManager.State.MainMenu);
			}
			return true;
		}
	}
}
