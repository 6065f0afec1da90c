using System;
using UnityEngine;
using ttCore;

/// <summary>
/// Singleton (prefab "core/GlobalPrefabs") holding the effect prefabs shared by the game.
/// </summary>
class GlobalPrefabs : MonoBehaviour
{
	public static GlobalPrefabs S = null;

	public Ability_AOE_FX aoeFX;
	public Ability_Stun_FX stunFX;
	public Ability_Mines_FX mineFX;
	public EndGame_FX endGameExplosionFX;

	/// <summary>
	/// Enemy colours by name (EnemyData.color): colorNames[i] is colors[i].
	/// </summary>
	public string[] colorNames = new string[0];
	public Color[] colors = new Color[0];

	/// <summary>
	/// Resources paths of the prefabs each pool gets cacheCount instances of when a level starts.
	/// </summary>
	public string[] cachedObjects = new string[0];
	public string[] cachedSfx = new string[0];
	public string[] cachedSuriken = new string[0];
	public int cacheCount = 2;

	void Awake()
	{
		S = this;
	}

	void OnDestroy()
	{
		S = null;
	}

	/// <summary>
	/// The colour of that name; white (with a warning) for a name not in the table.
	/// </summary>
	public Color getEnemyColor(string color)
	{
		int i = Array.IndexOf(colorNames, color);
		if (i < 0)
		{
			Debug.LogWarning("GlobalPrefabs: no enemy color '" + color + "'");
			return Color.white;
		}
		return colors[i];
	}

	public void cacheObjects(MultiObjectPool pool)
	{
		_reserve(pool, cachedObjects);
	}

	public void cacheSfx(MultiObjectPool pool)
	{
		_reserve(pool, cachedSfx);
	}

	public void cacheSuriken(MultiObjectPool pool)
	{
		_reserve(pool, cachedSuriken);
	}

	void _reserve(MultiObjectPool pool, string[] paths)
	{
		for (int i = 0; i < paths.Length; i++)
		{
			pool.reserve(paths[i], cacheCount);
		}
	}
}
