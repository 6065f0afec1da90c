using System;
using GameData;
using UI;

namespace Level
{
	/// <summary>
	/// Plays one level: spawns its waves' enemies and ends the level when all are gone.
	/// </summary>
	class LevelPlayer
	{
		public void create(LevelData level)
		{
			throw new NotImplementedException("issue #4");
		}

		public void play(IGameHUD hud)
		{
			throw new NotImplementedException("issue #4");
		}

		public void update(float dt)
		{
			throw new NotImplementedException("issue #4");
		}

		public LevelRewardData getReward()
		{
			throw new NotImplementedException("issue #4");
		}

		public void instantKillAll()
		{
			throw new NotImplementedException("issue #4");
		}

		public int getEnemiesLeft()
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
