/*
 * Turret view that cycles through its shoot points and passes hits on to the damage object above
 * it. Reading nextShootPosition records the point used and advances round-robin. makeShoot
 * animates that recorded point, so the getter must be read first for each shot.
 */
using UnityEngine;

using ttCore;

/// <summary>
/// Turret View
/// rotated weapon in turret, weapon hit...
/// </summary>
class WeaponView : MonoBehaviour, IDamageable
{
	public GameObject	hitFxPrefab;
	public ShootPointRef[] shootPosition = null;

	int _nextShootId;
	int _currentShootId;

	public float hitScale = 1f;

	public virtual bool canRotate {get{ return false;}}
	public GameObject getOnDamageFX()
	{
		return null;
	}
	public Transform nextShootPosition
	{
		get 
		{
			// With 3 points the order is 0, 1, 2, 0; restart sends the next read back to 0.
			_currentShootId = _nextShootId;
			var sp = shootPosition [_nextShootId];
			_nextShootId = (_nextShootId + 1) % shootPosition.Length;
			return sp.transform;
		}
	}
	public int currentShootID {get{ return _currentShootId;}}

	public void restart ()
	{
		_nextShootId = 0;
	}
	public void init ()
	{
		for (int i = 0, cnt = shootPosition.Length; i < cnt; ++i)
		{
			shootPosition [i].autostart = false;
		}
	}
	public void beginShoot ()
	{
		for (int i = 0, cnt = shootPosition.Length; i < cnt; ++i)
		{
			shootPosition [i].beginShoot ();
		}
	}
	public void endShoot ()
	{
		for (int i = 0, cnt = shootPosition.Length; i < cnt; ++i)
		{
			shootPosition [i].endShoot ();
		}
	}

	public void makeShoot ()
	{
		shootPosition [_currentShootId].makeShoot ();
	}

	protected virtual void Start ()
	{
	}

	public int onDamage (int amount, GameData.DamageType weaponType = GameData.DamageType.None)
	{
		var dmgObj = GetComponentInParent<DamageableObject> ();
		// Returns 0 when no DamageableObject is found on this object or its parents.
		return dmgObj != null ? dmgObj.onDamage (amount, GameData.DamageType.None) : 0;	// ignore buildings resists
	}
}
