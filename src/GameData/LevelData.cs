namespace GameData
{
	public class LevelData
	{
		public string name;
		/// <summary>
		/// Played in order; a wave starts when the one before it has spawned all its enemies.
		/// </summary>
		public LevelWaveData[] waves;
		public LevelRewardData reward;
	}

	public class LevelWaveData
	{
		/// <summary>
		/// Seconds from the end of the previous wave's spawning to this wave's first enemy.
		/// </summary>
		public float delay;
		/// <summary>
		/// Seconds between two enemies of this wave.
		/// </summary>
		public float interval;
		/// <summary>
		/// Spawned in order, each entry count times.
		/// </summary>
		public LevelEnemyData[] enemies;
	}

	public class LevelEnemyData
	{
		/// <summary>
		/// An EnemyData: enemy.get&lt;EnemyData&gt;().
		/// </summary>
		public DataRef enemy;
		public int count;
	}

	public class LevelRewardData
	{
		public int addBaseHP;
		public int gold;
		public int silver;
		/// <summary>
		/// Paid when the base kept at least minBasePercent of its HP.
		/// </summary>
		public int baseGold;
		public int baseSilver;
		public float minBasePercent;
	}
}
