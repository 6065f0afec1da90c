using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton (prefab "core/BarManager") showing hp bars and the player's reload bar. A bar is a
/// child object whose x scale is its progress (0..1); an hp bar stands at its item's bar position.
/// </summary>
class BarManager : MonoBehaviour
{
	public static BarManager S = null;

	Dictionary<IBarItem, Transform> _hpBars = new Dictionary<IBarItem, Transform>();
	Dictionary<Game.Weapon, Transform> _reloadBars = new Dictionary<Game.Weapon, Transform>();

	void Awake()
	{
		S = this;
	}

	void OnDestroy()
	{
		S = null;
	}

	/// <summary>
	/// Shows the item's bar; an item has one bar however often it is shown.
	/// </summary>
	public void showHpBar(IBarItem item)
	{
		if (!_hpBars.ContainsKey(item))
		{
			_hpBars[item] = _newBar("hpBar");
		}
		_updateHpBar(item, _hpBars[item]);
	}

	public void removeHpBar(IBarItem item)
	{
		Transform bar;
		if (_hpBars.TryGetValue(item, out bar))
		{
			_hpBars.Remove(item);
			Destroy(bar.gameObject);
		}
	}

	/// <summary>
	/// Shows the reload bar of a player weapon: full when it can shoot, empty while it reloads.
	/// </summary>
	public void setReloadBar(Game.Weapon weapon)
	{
		if (!_reloadBars.ContainsKey(weapon))
		{
			_reloadBars[weapon] = _newBar("reloadBar");
		}
	}

	void LateUpdate()
	{
		foreach (var kv in _hpBars)
		{
			_updateHpBar(kv.Key, kv.Value);
		}
		foreach (var kv in _reloadBars)
		{
			kv.Value.localScale = new Vector3(kv.Key.canShoot() ? 1f : 0f, 1f, 1f);
		}
	}

	Transform _newBar(string name)
	{
		var bar = new GameObject(name);
		bar.transform.SetParent(transform, false);
		return bar.transform;
	}

	static void _updateHpBar(IBarItem item, Transform bar)
	{
		bar.position = item.getBarPosition();
		bar.localScale = new Vector3(Mathf.Clamp01(item.getBarProgress()), 1f, 1f);
	}
}
