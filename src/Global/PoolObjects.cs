using System;
using UnityEngine;
using ttCore;

/// <summary>
/// A bullet in flight (pooled as "bullet/" + name): flies straight at its speed and hits the
/// first visible IDamageable of the other side along its way, or is freed outside the world.
/// </summary>
class BulletBase : MonoBehaviour
{
	public float radius = 0.3f;

	Vector3 _dir;
	float _speed;
	int _damage;
	GameData.DamageType _type;
	bool _isPlayer;
	GameObject _hitFx;
	float _hitScale;

	public void launch(Vector3 position, Vector3 dir, float speed, int damage, GameData.DamageType type, bool isPlayer, GameObject hitFx, float hitScale)
	{
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(dir);
		_dir = dir.normalized;
		_speed = speed;
		_damage = damage;
		_type = type;
		_isPlayer = isPlayer;
		_hitFx = hitFx;
		_hitScale = hitScale;
		gameObject.SetActive(true);
	}

	void Update()
	{
		var from = transform.position;
		var step = _speed * ttCore.GameTime.deltaTime;
		var to = from + _dir * step;
		// One sphere around this frame's path; the hit nearest to the start wins. Player bullets
		// hit enemies, enemy bullets anything else (shield, buildings, the player's turret).
		IDamageable target = null;
		float best = float.MaxValue;
		var cols = Physics.OverlapSphere((from + to) * 0.5f, radius + step * 0.5f);
		for (int i = 0; i < cols.Length; i++)
		{
			var c = cols[i];
			var r = c.GetComponent<Renderer>();
			if ((c.GetComponentInParent<Enemy>() != null) != _isPlayer || r != null && !r.enabled)
			{
				continue;
			}
			IDamageable d = c.GetComponent<DamageableObject>();
			if (d == null)
			{
				d = c.GetComponent<IDamageable>();
			}
			float dist = (c.transform.position - from).sqrMagnitude;
			if (d != null && dist < best)
			{
				best = dist;
				target = d;
			}
		}
		if (target != null)
		{
			target.onDamage(_damage, _type);
			var fx = target.getOnDamageFX();
			if (fx == null)
			{
				fx = _hitFx;
			}
			if (fx != null)
			{
				GameWorld.S.spawnExplosion(fx, from, _hitScale, false);
			}
			this.freePoolObject();
			return;
		}
		transform.position = to;
		if (!GameWorld.S.worldSize.Contains(to))
		{
			this.freePoolObject();
		}
	}
}

/// <summary>
/// A pooled plain effect; goes back to its pool when the effect ends.
/// </summary>
class SfxPoolObject : MonoBehaviour
{
	/// <summary>
	/// Seconds a plain effect (no Explode, no sprite animation) lasts.
	/// </summary>
	public float lifeTime = 1f;

	bool _timed;
	float _time;
	tk2dSpriteAnimator _anim;

	void Awake()
	{
		// An Explode returns its object itself; a sprite animation returns it when it completes.
		if (GetComponent<Explode>() != null)
		{
			return;
		}
		_anim = GetComponentInChildren<tk2dSpriteAnimator>(true);
		if (_anim == null)
		{
			_timed = true;
			return;
		}
		_anim.playAutomatically = false;
		_anim.AnimationCompleted += (a, c) => { this.freePoolObject(); };
	}

	void OnEnable()
	{
		_time = 0f;
		if (_anim != null)
		{
			_anim.PlayFrom(0);
		}
	}

	void Update()
	{
		_time += Time.deltaTime;
		if (_timed && _time >= lifeTime)
		{
			this.freePoolObject();
		}
	}
}

/// <summary>
/// A pooled particle (Shuriken) effect; goes back to its pool when the particles stop.
/// </summary>
class SurikenPoolObject : MonoBehaviour
{
	ParticleSystem _ps;

	void Awake()
	{
		_ps = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if (_ps != null && !_ps.loop && !_ps.isPlaying)
		{
			this.freePoolObject();
		}
	}
}

/// <summary>
/// A mine laid by Ability_Mines (pooled, under GameWorld.mines): the first enemy touching its
/// trigger sets it off on every enemy within its radius; then onKill runs and it goes back to
/// its pool.
/// </summary>
class MineBase : MonoBehaviour
{
	public Action onKill;

	float _radius;

	protected void lay(float radius)
	{
		_radius = radius;
		gameObject.SetActive(true);
	}

	protected virtual void hit(Enemy e)
	{
	}

	protected virtual GameObject fx
	{
		get { return null; }
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponentInParent<Enemy>() == null)
		{
			return;
		}
		Debug.Log("Mine " + name + " goes off at " + transform.position);
		var cols = Physics.OverlapSphere(transform.position, _radius);
		for (int i = 0; i < cols.Length; i++)
		{
			var e = cols[i].GetComponent<Enemy>();
			if (e != null)
			{
				hit(e);
			}
		}
		GameWorld.S.spawnExplosion(fx, transform.position, _radius);
		if (onKill != null)
		{
			onKill();
		}
		this.freePoolObject();
	}
}

class MineExplosive : MineBase
{
	int _damage;

	public void setExplosiveMine(float radius, int damage)
	{
		_damage = damage;
		lay(radius);
	}

	protected override void hit(Enemy e)
	{
		e.damageable.onDamage(_damage);
	}

	protected override GameObject fx
	{
		get { return GlobalPrefabs.S.mineFX.mineExplosionFX; }
	}
}

class MineFreezing : MineBase
{
	float _duration;

	public void setFreezingMine(float radius, float duration)
	{
		_duration = duration;
		lay(radius);
	}

	protected override void hit(Enemy e)
	{
		e.applyStun(_duration);
	}

	protected override GameObject fx
	{
		get { return GlobalPrefabs.S.mineFX.mineExplosionStunFX; }
	}
}
