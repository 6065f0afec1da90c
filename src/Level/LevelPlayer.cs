using System;
using UnityEngine;
using GameData;
using UI;

namespace Level
{
	/// <summary>
	/// Plays one level: spawns its waves' enemies and ends the level when all are gone. A wave
	/// starts delay seconds after the previous one has spawned its last enemy, then spawns one
	/// enemy every interval seconds, each entry count times in order.
	/// </summary>
	class LevelPlayer
	{
		LevelData _level;
		bool _playing;
		bool _ended;
		int _wave;
		int _entry;
		int _spawned;
		int _left;
		float _timer;

		public void create(LevelData level)
		{
			_level = level;
			_left = 0;
			foreach (var w in level.waves)
			{
				foreach (var e in w.enemies)
				{
					_left += e.count;
				}
			}
		}

		/// <summary>
		/// Starts the waves. A level ended (won or lost) spawns nothing more and never ends again.
		/// </summary>
		public void play(IGameHUD hud)
		{
			Debug.Log("Level " + _level.name + ": " + _level.waves.Length + " waves, " + _left + " enemies");
			GlobalCtx.S.g_enemyMaxCount = _left;
			GameWorld.S.onLevelEnded += (win) => { _ended = true; };
			_timer = _level.waves.Length > 0 ? _level.waves[0].delay : 0f;
			_playing = true;
		}

		public void update(float dt)
		{
			if (!_playing || _ended)
			{
				return;
			}
			_timer -= dt;
			while (_wave < _level.waves.Length && _timer <= 0f)
			{
				var wave = _level.waves[_wave];
				if (_entry == 0 && _spawned == 0)
				{
					Debug.Log("Wave " + (_wave + 1) + "/" + _level.waves.Length + " begins");
				}
				if (_entry < wave.enemies.Length && _spawned < wave.enemies[_entry].count)
				{
					_spawn(wave.enemies[_entry].enemy.get<EnemyData>());
					_spawned++;
					_timer += wave.interval;
				}
				if (_entry < wave.enemies.Length && _spawned < wave.enemies[_entry].count)
				{
					continue;
				}
				_spawned = 0;
				if (++_entry < wave.enemies.Length)
				{
					continue;
				}
				_entry = 0;
				if (++_wave < _level.waves.Length)
				{
					_timer += _level.waves[_wave].delay - wave.interval;
				}
			}
			if (_left == 0 && GameWorld.S.enemyList.Count == 0)
			{
				_ended = true;
				Debug.Log("Level " + _level.name + ": all enemies killed, win");
				GlobalCtx.S.g_playerWin = true;
				GameWorld.S.doOnLevelEnded(true);
			}
		}

		void _spawn(EnemyData data)
		{
			_left--;
			var go = GameWorld.S.pool.lockObj("enemy/" + data.view);
			GameWorld.S.enemies.addChildResetPRS(go);
			var eb = GameWorld.S.enemyMovingArea;
			go.GetExistingComponent<Enemy>().beginAction(new Vector3(GameWorld.S.enemySpawnX, 0f, UnityEngine.Random.Range(eb.min.z, eb.max.z)), data);
		}

		public LevelRewardData getReward()
		{
			return _level.reward;
		}

		/// <summary>
		/// Drops the enemies not spawned yet; GameWorld.instantWin kills the ones on the field.
		/// </summary>
		public void instantKillAll()
		{
			_wave = _level.waves.Length;
			_left = 0;
		}

		/// <summary>
		/// Enemies still to be spawned.
		/// </summary>
		public int getEnemiesLeft()
		{
			return _left;
		}
	}
}
