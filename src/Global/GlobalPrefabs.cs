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

	void Awake()
	{
		S = this;
	}

	void OnDestroy()
	{
		S = null;
	}

	public Color getEnemyColor(string color)
	{
		throw new NotImplementedException("issue #4");
	}

	public void cacheObjects(MultiObjectPool pool)
	{
		throw new NotImplementedException("issue #4");
	}

	public void cacheSfx(MultiObjectPool pool)
	{
		throw new NotImplementedException("issue #4");
	}

	public void cacheSuriken(MultiObjectPool pool)
	{
		throw new NotImplementedException("issue #4");
	}
}
