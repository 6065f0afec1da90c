/*
 * A pooled enemy unit. beginAction sets it up from static enemy data: it mounts turrets, builds
 * weapons, scales hp and armor by difficulty and attaches an AI controller. The controller then
 * steers it through setSpeed, setMoveDir and the shooting and targeting methods. Each frame,
 * Update counts down stun and slow, runs weapons and the controller unless stunned, and moves the
 * unit inside the world bounds. Death goes through DamageableObject, whose life-ended callback
 * pays silver, spawns explosions and returns the object to the pool. onBeforeUnlock then releases
 * turrets, trails, tail particles and the shadow.
 */
using System.Collections.Generic;
using Sfx.Landscape;
using System.Linq;
using AI;
using ttCore;
using UnityEngine;
using LostPolygon.SwiftShadows;
using Random = System.Random;

[RequireComponent(typeof(DamageableObject))]
public class Enemy : MonoBehaviour, IAIObject, IBarItem, IPoolObject
{
	public GameObject explosionPrefab;
	public ExplosionCrater explosionCraterPrefab;
	public float explosionScale = 1f;
	public float explosionCraterScale = 5;

	/// <summary>
	/// When set, the enemy's own ChildTurret is its weapon and the body transform carries the aim,
	/// so the movement heading is kept in _moveRotation instead.
	/// </summary>
	public bool builtinTurret;
	private Quaternion _moveRotation;

	private GameData.EnemyData _data;
	private WeaponRef[] _refPoints;
	private Game.Weapon[] _weapons;
	private List<ChildTurret> _turrets = new List<ChildTurret>();
	private TrailInfo[] _trails;

	/// <summary>
	/// Speed and heading ease toward the targets given to setSpeed and setMoveDir, at the data's
	/// acceleration and turn speed.
	/// </summary>
	private EnvelopeF _speed = new EnvelopeF();
	private EnvelopeAngle _angle = new EnvelopeAngle();
	private float _stunDuration;
	private float _slowDuration;
	/// <summary>
	/// Divides speed while a slow is active; values below 1 are treated as 1.
	/// </summary>
	private float _slowDiv;

	private AIController _controller;
	private bool _moveEnabled = true;
	private bool _isAlive;
	private bool _isInit;

	private DamageableObject _damageable;
	private MeshRenderer[] _meshes;
	private GameObject _stunEffect;
	private SwiftShadow _shadow;

	public GameData.EnemyData data
	{
		get { return _data; }
	}

	public DamageableObject damageable
	{
		get { return _damageable; }
	}

	public MeshRenderer bodyRenderer;

	/// <summary>
	/// Becomes true once x first drops below the moving area's max x; from then on x cannot go back
	/// above it.
	/// </summary>
	private bool isEnteredEnemyMoveZone = false;

	public void beginAction(Vector3 position, GameData.EnemyData staticData)
	{
		// The object is activated and its views resolved before the data is used; _initializeView
		// does its work only once per object.
		gameObject.SetActive(true);
		_initializeView();
		_data = staticData;

		Color c = GlobalPrefabs.S.getEnemyColor(_data.color);
		Color cc = c;
		// Body meshes are tinted at 80% of the enemy color, so (1, 0.5, 0) becomes (0.8, 0.4, 0);
		// turrets get the full color cc.
		c.r *= 80 / 100f;
		c.g *= 80 / 100f;
		c.b *= 80 / 100f;

		setMeshColor(_meshes, c);

		int wnum = _data.weapons.Length;
		_weapons = new Game.Weapon[wnum];
		_turrets.Clear();
		for (int i = 0; i < wnum; i++)
		{
			GameData.WeaponData wData = _data.weapons[i];

			ChildTurret turret = null;
			// Every weapon shares the built-in turret. Otherwise a pooled turret is attached under
			// the WeaponRef named by refPoint, and an empty refPoint leaves the turret null.
			if (builtinTurret)
			{
				turret = gameObject.GetExistingComponent<ChildTurret>();
			}
			else
			{
				if (wData.refPoint.Length > 0)
				{
					WeaponRef wr = _refPoints.FirstOrDefault(x => x.name == wData.refPoint);
					GameObject wo = GameWorld.S.pool.lockObj("turret/" + wData.view);
					turret = wo.GetExistingComponent<ChildTurret>();
					turret.setColor(cc);
					wr.transform.addChildResetPRS(wo);
				}
			}
			_turrets.Add(turret);
			_weapons[i] = Game.Weapon.createWeapon(turret, wData, wData.getData(), false);
		}

		Core.Profile profile = GameManager.currentProfile;
		GameData.DifficultyData diff = profile.getDifficulty();

		// Hp and armor are scaled by difficulty and truncated, so hp 100 with hpK 1.5 gives 150.
		_damageable.setupHp((int) (_data.hp * diff.hpK), (int) (_data.armor * diff.armorK));
		_angle.setDeg(0f, 0f);
		_speed.Set(0, 0);

		transform.localPosition = position;
		isEnteredEnemyMoveZone = false;

		setMoveDir(180 /* moving right */, true);

		GameWorld.S.onEnemySpawn(this);

		// The weapons must exist before this call, since it aims each of them.
		targetToZero(true);

		_moveEnabled = true;
		_isAlive = true;
		_stunDuration = 0f;
		_slowDuration = 0f;

		// A new controller is created for each spawn and cleared in onBeforeUnlock.
		_controller = AIController.create(_data.aiController);
		_controller.bind(this);

		_bindTrails(true);
	}

	private void _bindTrails(bool needCreate)
	{
		// Adds or releases a trail for every TrailRef. This is skipped before the views are
		// initialized or when there is no TrailsManager2 instance.
		if (_trails == null) return;
		var tm = TrailsManager2.S;
		if (tm)
		{
			for (int i = 0; i < _trails.Length; i++)
			{
				if (needCreate)
				{
					tm.AddTrail(_trails[i].refPoint);
				}
				else
				{
					tm.ReleaseTrail(_trails[i].refPoint);
				}
			}
		}
	}

	private void _initializeView()
	{
		if (!_isInit)
		{
			_shadow = GetComponent<SwiftShadow>();
			_refPoints = GetComponentsInChildren<WeaponRef>();
			_damageable = GetComponent<DamageableObject>();
			// Every hit shows the hp bar. The life-ended handler takes over death so the object is
			// pooled rather than destroyed.
			_damageable.OnDamage += (d, dmg) =>
				{
					BarManager.S.showHpBar(this);
				};
			_damageable.OnLifeEnded += _onLifeEnded;
			_meshes = GetComponentsInChildren<MeshRenderer>();
			if (bodyRenderer == null)
			{
				// Falls back to the first child renderer; IsRenderVisible, the slow material swap
				// and Update all read it.
				bodyRenderer = GetComponentInChildren<MeshRenderer>();
			}

			var trailRefs = GetComponentsInChildren<TrailRef>();
			int count = trailRefs.Length;
			_trails = new TrailInfo[count];
			for (int i = 0; i < count; i++)
			{
				_trails[i].refPoint = trailRefs[i];
				_trails[i].trail = null;
			}
			
			_isInit = true;
		}
	}
	
	public bool IsRenderVisible()
	{
		return bodyRenderer.isVisible;
	}

	public static void setMeshColor(MeshRenderer[] meshes, Color c)
	{
		for (int j = meshes.Length, i = 0; i < j; i++)
		{
			MeshRenderer m = meshes[i];
			for (int k = m.materials.Length, q = 0; q < k; q++)
			{
				Material mtl = m.materials[q];
				// Only the first matching property on each material gets the color, in the order
				// _TintColor, _AddColor, _Color; materials with none of them are left unchanged.
				if (mtl.HasProperty("_TintColor"))
				{
					mtl.SetColor("_TintColor", c);
				}
				else
				if (mtl.HasProperty("_AddColor"))
				{
					mtl.SetColor("_AddColor", c);
				} else if (mtl.HasProperty("_Color"))
				{
					mtl.SetColor("_Color", c);
				}
			}
		}
	}

	private void Start()
	{
		_initializeView();
	}

	private void OnDestroy()
	{
		_bindTrails(false);

		// Skipped when no BarManager instance exists.
		if (BarManager.S != null)
		{
			BarManager.S.removeHpBar(this);
		}
	}

	private void Update()
	{
		// Units that are not alive, including pooled ones, do nothing.
		if (!_isAlive)
		{
			return;
		}
		float dt = GameTime.deltaTime;

		if (_stunDuration > 0f)
		{
			_stunDuration -= dt;
			// The stun effect goes back to the pool on the frame the stun runs out.
			if (_stunDuration <= 0f && _stunEffect != null)
			{
				_stunEffect.freePoolObject();
				_stunEffect = null;
			}
		}
		if (_slowDuration > 0f)
		{
			_slowDuration -= dt;
		}
		// Once the slow has ended, any second body material is stripped, checked every frame.
		if (_slowDuration <= 0f && bodyRenderer.materials.Length > 1)
		{
			SetSecondMaterial(null);
		}
		
		// A stun freezes weapons, AI and movement, while the timers above keep counting down.
		bool canMove = !(_stunDuration > 0f);
		if (canMove)
		{
			int wnum = _weapons.Length;
			for (int i = 0; i < wnum; i++)
			{
				var w = _weapons[i];
				if (w != null)
				{
					w.update(dt);
				}
			}
			if (_controller != null)
			{
				_controller.control(dt);
			}
		}

		if (canMove)
		{
			_speed.TimePass(dt);
			_angle.timePass(dt);

			float speed = _speed.Get();
			if (_slowDuration > 0f)
			{
				// Speed 6 with slowDiv 3 moves at 2; a divisor below 1 never speeds the unit up.
				speed /= System.Math.Max(_slowDiv, 1f);
			}
			// The heading is applied while turning and on the frame the turn finishes, so the
			// final angle is reached.
			if (_angle.isChanging() || _angle.justFinished())
			{
				_updateDirection();
			}
			Vector3 pos = transform.localPosition;
			// Built-in turret enemies keep the transform rotation for their weapon and move along
			// _moveRotation instead.
			pos += (builtinTurret ? _moveRotation*Vector3.right : transform.right)*speed*dt;

			// check for border
			Bounds b = GameWorld.S.activeSize;
			// Leaving the active bounds kills the unit at once and skips the rest of the move.
			if (!b.Contains(pos))
			{
				Debug.Log("kill by out of border " + name);
				kill();
				return;
			}

			Bounds eb = GameWorld.S.enemyMovingArea;
			// Controllers that cannot move to the base keep x at or above the moving area's
			// minimum.
			if (!_controller.canMoveToBase)
			{
				pos.x = Mathf.Max(eb.min.x, pos.x);
			}

			// player have to kill while moving through active zone, before he reaches enemies rendezvous zone ...
			float maxX = eb.max.x;
			if (isEnteredEnemyMoveZone && pos.x >= maxX)
			{
				pos.x = maxX;
			}

			// z is always clamped into the moving area.
			pos.z = Mathf.Clamp(pos.z, eb.min.z, eb.max.z);
			transform.localPosition = pos;

			// The flag is set after clamping, so the max-x cap starts on the next frame. With maxX
			// 10, a unit spawned at x 15 moving toward lower x sets the flag at x 9.5, and from
			// then on x is capped at 10.
			if (!isEnteredEnemyMoveZone)
			{
				isEnteredEnemyMoveZone = pos.x < maxX;
			}
		}
	}

	public void SetSecondMaterial(Material mat)
	{
		// At most two materials are kept. Null strips back to the first material, and a material
		// is added only when there is just one, so an existing second material is not replaced.
		if (mat == null)
		{
			if (bodyRenderer.materials.Length < 2)
			{
				return;
			}
			bodyRenderer.materials = new[] {bodyRenderer.materials[0]};
		}
		else
		{
			if (bodyRenderer.materials.Length >= 2)
			{
				return;
			}
			bodyRenderer.materials = new[] {bodyRenderer.materials[0], mat};
		}
	}
	
	public void kill()
	{
		// Runs the damageable death path, which calls _onLifeEnded and pools the object.
		_damageable.kill();
		_bindTrails(false);
		BarManager.S.removeHpBar(this);
	}
	
	private bool _onLifeEnded(DamageableObject obj)
	{
		// Counts enemies still queued plus those alive, minus this one. With 0 queued and 1 in the
		// list the result is 0, so the last enemy triggers the end-game explosions instead of its
		// own.
		int left = GameWorld.S.levelPlayer.getEnemiesLeft() + GameWorld.S.enemyList.Count - 1;
		if (left > 0)
		{
			if (explosionPrefab != null)
			{
				_damageable.spawnExplosion(explosionPrefab, explosionScale);
			}
			if (explosionCraterPrefab != null)
			{
				explosionCraterPrefab.spawnCrater(transform.position, explosionCraterScale);
			}
		}
		else
		{
			GameWorld.S.spawnEndGameExplosions(gameObject);
		}

		// The silver reward is 10% of spawn power, truncated, so a spawnPower of 55 pays 5.
		int sv = (int)(0.1f*_data.spawnPower);
		Core.Profile profile = GameManager.currentProfile;
		profile.changeSilver(sv);
		GlobalCtx.S.g_silverBonusAdd += sv;

		if (_stunEffect != null)
		{
			_stunEffect.freePoolObject();
			_stunEffect = null;
		}
		
		GameWorld.S.doOnEnemyKilled(this);
		BarManager.S.removeHpBar(this);

		this.freePoolObject();
		// Returning true stops DamageableObject from destroying the object, which has just been
		// freed to the pool.
		return true;
	}

	public void onBeforeLock()
	{
		_isAlive = false;
	}

	public void onBeforeUnlock()
	{
		// Pooled turrets are freed; a built-in turret belongs to this object and is kept.
		if (!builtinTurret)
		{
			for (int i = _turrets.Count, j = 0; j < i; j++)
			{
				if (_turrets[j] != null)
					_turrets[j].kill();
			}
		}
		_turrets.Clear();
		_controller = null;
		_isAlive = false;
		var systems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < systems.Length; i++)
		{
			// Tail particle systems are detached from the enemy and their emission stopped, so
			// particles already emitted stay in the world while the enemy is deactivated.
			if (systems[i].CompareTag("tail"))
			{
				systems[i].gameObject.transform.parent = null;
				var emission = systems[i].emission;
				emission.enabled = false;
			}
		}
		_bindTrails(false);
		if (_shadow != null)
		{
			_shadow.UnregisterShadow();
		}
		gameObject.SetActive(false);
	}

	private void _updateDirection()
	{
		if (builtinTurret)
		{
			_moveRotation = Quaternion.AngleAxis(_angle.getDeg(), Vector3.up);
		}
		else
		{
			transform.localRotation = Quaternion.AngleAxis(_angle.getDeg(), Vector3.up);
		}
	}

	public void setSpeed(float speedK, bool instant)
	{
		// Ignored while movement is disabled. The target speed is speedK times the data speed,
		// reached at the data's acceleration, or at once when instant.
		if (!_moveEnabled) return;
		_speed.Set(speedK*_data.speed, instant ? 0 : _data.acceleration);
	}

	public void setMoveDir(float angleDeg, bool instant)
	{
		_angle.setDeg(angleDeg, instant ? 0 : _data.turnSpeed);
		if (instant)
		{
			_updateDirection();
		}
	}

	public void setMoveDir(Vector3 dir, bool instant)
	{
		setMoveDir(dir.dirToAngleDegX0Z(), instant);
	}

	public void targetToPos(Vector3 target, bool instant)
	{
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			_weapons[i].targetTo(target, instant);
		}
	}

	public void targetToZero(bool instant)
	{
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			// Aim is reset to 180 degrees for a built-in turret and to 0 for separate turrets.
			_weapons[i].setDir(builtinTurret ? 180 : 0, instant);
		}
	}

	public void enableMove(bool e)
	{
		_moveEnabled = e;
	}

	public bool isRotating()
	{
		return _angle.isChanging();
	}

	public bool isTargeting()
	{
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			if (_weapons[i].isRotating())
			{
				return true;
			}
		}
		return false;
	}

	public float getX()
	{
		return transform.localPosition.x;
	}
	public float getZ()
	{
		return transform.localPosition.z;
	}
	public bool isMoveEnabled()
	{
		return _moveEnabled;
	}

	public bool isMoving()
	{
		return Mathf.Abs(_speed.Get()) > 0f;
	}

	public Vector3 getPosition()
	{
		return transform.localPosition;
	}

	public float getSpeedK()
	{
		// Current speed as a fraction of the data speed; 0 when the data speed is not positive,
		// which avoids dividing by zero.
		return _data.speed > 0 ? _speed.Get()/_data.speed : 0f;
	}

	public void beginShoot()
	{
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			var w = _weapons[i];
			if (w != null)
			{
				w.beginShoot();
			}
		}
	}

	public bool tryShoot()
	{
		bool ret = false;
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			var w = _weapons[i];
			if (w != null)
			{
				// A non-short-circuit or, so every weapon tries to fire even after one has
				// succeeded.
				ret |= w.tryShoot();
			}
		}
		return ret;
	}

	public void endShoot()
	{
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			var w = _weapons[i];
			if (w != null)
			{
				w.endShoot();
			}
		}
	}

	public bool canShoot()
	{
		int wnum = _weapons.Length;
		for (int i = 0; i < wnum; i++)
		{
			var w = _weapons[i];
			if (w != null && w.canShoot())
			{
				return true;
			}
		}
		return false;
	}

	public bool isAlive()
	{
		return _isAlive;
	}

	public GameData.LayerType getWeaponLayer()
	{
		return GameData.LayerType.None;
	}

	public void applyStun(float duration)
	{
		// A new stun replaces the remaining duration rather than adding to it, and one effect
		// object is reused while the stun lasts.
		if (duration <= 0f) 
			return;
		_stunDuration = duration;
		if (_stunEffect == null)
		{
			GameObject prefab = GlobalPrefabs.S.stunFX.enemyStunFX;
			_stunEffect = GameWorld.S.spawnEffect(prefab, true);
			_stunEffect.transform.position = transform.position;
			_stunEffect.transform.localScale *= 2f;
			_stunEffect.SetActive(true);
		}
	}

	public bool applySlow(float slowDuration, float slowDiv)
	{
		// Bosses ignore slows; otherwise the duration and divisor overwrite any current slow.
		if (_data.isBoss)
			return false;
		_slowDuration = slowDuration;
		_slowDiv = slowDiv;
		return true;
	}
	
	#region IBarItem
	public float getBarProgress()
	{
		// The fraction of hp left, so 30 of 120 gives 0.25.
		return damageable.curHp / (float) damageable.maxHp;
	}
	public Vector3 getBarPosition()
	{
		return transform.position;
	}
	#endregion

	/// <summary>
	/// Pairs each TrailRef with a trail slot. The trail is left null because trails are added and
	/// released through TrailsManager2 by refPoint.
	/// </summary>
	private struct TrailInfo
	{
		public TrailRef refPoint;
		public TrailData trail;
	}
}
