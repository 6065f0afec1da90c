using System;
using UnityEngine;

/// <summary>
/// A bullet in flight (pooled as "bullet/" + name).
/// </summary>
class BulletBase : MonoBehaviour
{
}

/// <summary>
/// A pooled plain effect; goes back to its pool when the effect ends.
/// </summary>
class SfxPoolObject : MonoBehaviour
{
}

/// <summary>
/// A pooled particle (Shuriken) effect; goes back to its pool when the particles stop.
/// </summary>
class SurikenPoolObject : MonoBehaviour
{
}

/// <summary>
/// A mine laid by Ability_Mines; onKill runs when it is gone.
/// </summary>
class MineBase : MonoBehaviour
{
	public Action onKill;
}

class MineExplosive : MineBase
{
	public void setExplosiveMine(float radius, int damage)
	{
		throw new NotImplementedException("issue #5");
	}
}

class MineFreezing : MineBase
{
	public void setFreezingMine(float radius, float duration)
	{
		throw new NotImplementedException("issue #5");
	}
}
