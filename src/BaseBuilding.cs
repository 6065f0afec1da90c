/*
 * Connects a building's scene object to its damage component and to optional Game.Building logic.
 * Awake subscribes to the DamageableObject events, so init must run before any hit, because both
 * the hit check and the damage handler read playerBase. Damage is passed to the player base and
 * shows an HP bar. At the end of life the logic is notified, the base is informed, explosion and
 * crater effects spawn and the bar is removed. Update drives the attached logic each frame with
 * game time.
 */
using UnityEngine;

using GameData;


[RequireComponent(typeof(DamageableObject))]
class BaseBuilding : MonoBehaviour, IBarItem
{
	public GameObject		explosionPrefab;
	public ExplosionCrater		explosionCraterPrefab;

	public float			explosionScale = 1f;
	public float			explosionCraterScale = 5f;

	DamageableObject		_damageable = null;
	public DamageableObject		damageable {get{ return _damageable;}}

	public PlayerBase		playerBase {get; private set;}

	Game.Building			_building;

	void Awake ()
	{
		_damageable = this.GetExistingComponent<DamageableObject> ();
		_damageable.OnLifeEnded += _onLifeEnded;
		_damageable.OnCanHit += (d) =>
		{
			// Hits are refused while the player base is invulnerable; playerBase stays null until
			// init runs.
			return !playerBase.isInvulnerable();
		};
		_damageable.OnDamage += (d,damage) =>
		{
			// player can loss hp by building damage
			playerBase.onBuildingDamage(damage);
			BarManager.S.showHpBar (this);
		};
	}
	public void init (int hp, int armor, PlayerBase b)
	{
		playerBase = b;
		_damageable.setupHp(hp, armor);
	}
	public void setLogic (Game.Building building)
	{
		_building = building;
	}
	bool _onLifeEnded (DamageableObject obj)
	{
		if (_building != null)
			_building.onBeforeKill ();
		// A building without logic is only deactivated, and the base is told so through canResurrect.
		// One with logic is destroyed.
		var canResurrect = _building == null;
		playerBase.onBuildingDead (this, canResurrect);
		if (explosionPrefab != null)
		{
			_damageable.spawnExplosion (explosionPrefab, explosionScale);
		}
		if (explosionCraterPrefab != null)
		{
			explosionCraterPrefab.spawnCrater (transform.position, explosionCraterScale);
		}
		BarManager.S.removeHpBar (this);
		if (!canResurrect)
			Destroy (gameObject);
		else
		{
			gameObject.SetActive (false);
		}
		return true;
	}
	// Update is called once per frame
	void Update ()
	{
		if (_building != null)
			_building.update (ttCore.GameTime.deltaTime);
	}
	public float getBarProgress ()
	{
		// Fraction of HP left for the bar, e.g. 30 of 120 gives 0.25.
		return (float)_damageable.curHp / (float)_damageable.maxHp;
	}
	public Vector3 getBarPosition ()
	{
		return transform.position;
	}
	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.GetComponent<Enemy> () != null && damageable != null)
		{
			damageable.onDamage (-1);
		}
	}

}
