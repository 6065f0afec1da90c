using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameStates
{
	/// <summary>
	/// Loads the game scene at the profile's current level and goes to Game once GameWorld has started.
	/// </summary>
	class State_LoadingGame : GameState
	{
		public override void activate(object[] args)
		{
			GlobalCtx.S.nextLevel = GameManager.currentProfile.getCurrentLevel();
			Debug.Log("Loading game: level " + GlobalCtx.S.nextLevel);
			SceneManager.LoadScene("game", LoadSceneMode.Additive);
		}

		public override void deactivate()
		{
		}

		public override void update(float dt)
		{
			if (GameWorld.S != null && GameWorld.S.levelPlayer != null)
			{
				GameManager.S.switchState(GameManager.State.Game);
			}
		}

		public override bool processBack()
		{
			return true;
		}
	}
}
