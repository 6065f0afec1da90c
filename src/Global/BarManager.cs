using System;
using UnityEngine;

/// <summary>
/// Singleton (prefab "core/BarManager") showing hp bars and the player's reload bar.
/// </summary>
class BarManager : MonoBehaviour
{
	public static BarManager S = null;

	void Awake()
	{
		S = this;
	}

	void OnDestroy()
	{
		S = null;
	}

	public void showHpBar(IBarItem item)
	{
		throw new NotImplementedException("issue #4");
	}

	public void removeHpBar(IBarItem item)
	{
		throw new NotImplementedException("issue #4");
	}

	public void setReloadBar(Game.Weapon weapon)
	{
		throw new NotImplementedException("issue #4");
	}
}
