/*
 * Holds hit points and armor for a game object and turns incoming damage into hp loss, death and a
 * leftover penetration value. Callbacks let the owner veto hits, react to each hit and take over
 * what happens at death. Without a death handler, the object is destroyed.
 */
using System;
using UnityEngine;
using ttCore;

public class DamageableObject : MonoBehaviour, IDamageable
{
	public GameObject onDamageFX;

	private int _hp;
	private int _maxHp;
	private int _armor;
	private float _woundTimer;
	private float _woundHitTimer;

	public int curHp
	{
		get { return _hp; }
	}
	public int maxHp
	{
		get { return _maxHp; }
	}

	public Func<DamageableObject, bool> OnCanHit;
	public Action<DamageableObject, int> OnDamage;
	public Func<DamageableObject, bool> OnLifeEnded;

	public GameObject getOnDamageFX()
	{
		return onDamageFX;
	}

	public void setupHp(int maxHp, int armor)
	{
		_hp = maxHp;
		_maxHp = maxHp;
		_armor = armor;
		_woundTimer = 0f;
		_woundHitTimer = 0f;
	}

	public void healHp(int amount)
	{
		_hp = Math.Min(_hp + amount, _maxHp);
	}

	private void Update()
	{
		float dt = GameTime.deltaTime;
		if (_woundTimer > 0f)
		{
			_woundTimer -= dt;
		}
		if (_woundHitTimer > 0f)
		{
			_woundHitTimer -= dt;
		}
	}

	public int onDamage(int damage, GameData.DamageType weaponType = GameData.DamageType.Physical)
	{
		// Dead targets, vetoed hits and zero damage return the full damage as penetration and
		// change nothing.
		if (_hp <= 0 || OnCanHit != null && !OnCanHit(this) || damage == 0)
		{
			return damage;
		}

		if (weaponType != GameData.DamageType.Physical)
		{
			// resistance, enemy only
			var enemy = GetComponent<Enemy>();
			if (enemy != null)
			{
				GameData.EnemyData ed = enemy.data;
				int nres = ed.resistance.Length;
				for (int i = 0; i < nres; i++)
				{
					GameData.ResistData resData = ed.resistance[i];
					if (resData.resistance == weaponType)
					{
						// This is an integer percent cut: 50 damage with 30% resistance gives 50 -
						// 1500/100 = 35.
						damage = Math.Max(0, damage - damage * resData.percent / 100);
						break;
					}
				}
			}
		}
		
		int damagePenetrate = damage;
		// With armor 5 and hp 20, 12 damage removes 7 hp and penetrates 12-5-7 = 0. 40 damage
		// removes 20 hp and penetrates 40-5-20 = 15. Damage at or below armor still removes 1 hp.
		if (damage >= 0)
		{
			damage -= _armor;
			damagePenetrate -= _armor;

			if (damage <= 0)
			{
				damage = Math.Min(1, _hp); // we can put only 1 pixel off 
				damagePenetrate = 0;
			}
			else
			{
				damage = Math.Min(damage, _hp);
				damagePenetrate -= damage;
			}
		}
		else
		{
			// Negative damage removes all remaining hp.
			damage = _hp;
			damagePenetrate -= damage;
		}
		if (damagePenetrate < 0)
		{
			damagePenetrate = 0;
		}

		_hp -= damage;
		if (OnDamage != null)
		{
			OnDamage(this, damage);
		}
		if (_hp <= 0)
		{
			kill();
		}
		return damagePenetrate;
	}
	
	public void kill()
	{
		_hp = 0;
		// A handler that returns true keeps the object alive in the scene; Enemy uses this to
		// return itself to the pool.
		bool handled = OnLifeEnded != null && OnLifeEnded(this);
		if (!handled)
			Destroy(gameObject);
	}

	public void spawnExplosion(GameObject prefab, float scale)
	{
		GameWorld.S.spawnExplosion(prefab, transform.position, scale);
	}
}
