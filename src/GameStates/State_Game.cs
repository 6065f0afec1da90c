using Core;
using UnityEngine;
using UI;

namespace GameStates
{
	/// <summary>
	/// The level being played: starts it with the scene's HUD; GameWorld then runs it in its own
	/// Update. When it ends the profile gets the level's rewards (once), and the next update goes
	/// to Intermission. Back closes a window over the game, else abandons the level as a loss
	/// unless it is already decided (a win waits for its explosions before it ends).
	/// </summary>
	class State_Game : GameState
	{
		bool _ended;

		public override void activate(object[] args)
		{
			GameWorld.S.play(UnityEngine.Object.FindObjectOfType<GameHUD>());
			_ended = false;
			GameWorld.S.onLevelEnded += onLevelEnded;
		}

		public override void deactivate()
		{
			GameWorld.S.onLevelEnded -= onLevelEnded;
			GameManager.S.windowManager.closeAll();
		}

		public override void update(float dt)
		{
			if (_ended)
			{
				GameManager.S.switchState(GameManager.State.Intermission);
			}
		}

		public override bool processBack()
		{
			if (!GameManager.S.windowManager.back(false) && !_ended && !GlobalCtx.S.g_playerWin)
			{
				Debug.Log("Game: level abandoned");
				GameWorld.S.instantLose();
			}
			return true;
		}

		void onLevelEnded(bool isWin)
		{
			GameWorld.S.onLevelEnded -= onLevelEnded;
			_ended = true;
			Profile p = GameManager.currentProfile;
			p.changeGold(GlobalCtx.S.g_goldBonus);
			p.changeSilver(GlobalCtx.S.g_silverBonus);
			if (isWin)
			{
				p.setCurrentLevel(Mathf.Min(p.getCurrentLevel() + 1, GameData.Data.levels.Length - 1));
				p._winCounter++;
			}
			p.save();
			Debug.Log("Level ended: " + (isWin ? "win" : "loss") + ", gold " + p.getGold() + ", silver " + p.getSilver() + ", next level " + p.getCurrentLevel() + ", wins " + p._winCounter);
		}
	}
}
