using System;
using UnityEngine;
using GameData;
using GameData.Upgrades;
using ttCore;

namespace Game
{
	/// <summary>
	/// Logic of one weapon of the player or of an enemy, aiming its view and firing bullets.
	/// Angles are the view's local turn about Y (0 = along the parent's +X).
	/// </summary>
	class Weapon
	{
		ChildTurret		_view;
		WeaponData		_data;
		UpgradedData		_uData;
		bool			_isPlayer;
		EnvelopeAngle		_angle = new EnvelopeAngle ();
		float			_reload;

		public WeaponData data { get { return _data; } }

		/// <summary>
		/// view may be null (an enemy weapon with no turret): it then never turns or fires.
		/// isPlayer: the bullets hit enemies and the player's modifiers apply.
		/// </summary>
		public static Weapon createWeapon (ChildTurret view, WeaponData data, UpgradedData uData, bool isPlayer)
		{
			var w = new Weapon { _view = view, _data = data, _uData = uData, _isPlayer = isPlayer };
			if (view != null)
				view.init ();
			return w;
		}

		/// <summary>
		/// Runs for hidden turrets too, so they keep reloading.
		/// </summary>
		public void update (float dt)
		{
			if (_reload > 0f)
				_reload -= dt;
			_angle.timePass (dt);
			if (_angle.isChanging () || _angle.justFinished ())
				_applyDir ();
		}

		public void targetTo (Vector3 target, bool instant = false)
		{
			if (_view == null)
				return;
			var t = _view.transform;
			var local = (t.parent != null ? t.parent.InverseTransformPoint (target) : target) - t.localPosition;
			setDir (local.dirToAngleDegX0Z (), instant);
		}

		public void setDir (float angleDeg, bool instant = false)
		{
			_angle.setDeg (angleDeg, instant ? 0f : _data.turnSpeed);
			if (instant)
				_applyDir ();
		}

		void _applyDir ()
		{
			if (_view != null)
				_view.transform.localRotation = Quaternion.AngleAxis (_angle.getDeg (), Vector3.up);
		}

		public bool isRotating ()
		{
			return _angle.isChanging ();
		}

		public void beginShoot ()
		{
			if (_view != null)
				_view.beginShoot ();
		}

		/// <summary>
		/// Fires count bullets, one from each next shoot point, at the upgraded damage, and starts
		/// the reload: 60 / fireRate seconds (fireRate 600 gives 0.1 s). The player's weapons take
		/// the modifiers' damage and fire rate multipliers.
		/// </summary>
		public bool tryShoot ()
		{
			if (!canShoot ())
				return false;
			var m = GameWorld.S.modifiers;
			_reload = 60f / (_uData.fireRate * (_isPlayer ? m.fireRateMult : 1f));
			int damage = (int)(_uData.damage * (_isPlayer ? m.damageMult : 1f));
			for (int i = 0, cnt = Math.Max (1, _uData.count); i < cnt; ++i)
			{
				var sp = _view.nextShootPosition;
				_view.makeShoot ();
				var go = GameWorld.S.pool.lockObj ("bullet/" + _uData.bullet);
				GameWorld.S.bullets.addChildResetPRS (go);
				go.GetExistingComponent<BulletBase> ().launch (sp.position, sp.right, _data.bulletSpeed, damage, _data.damageType, _isPlayer, _view.hitFxPrefab, _view.hitScale);
			}
			return true;
		}

		public void endShoot ()
		{
			if (_view != null)
				_view.endShoot ();
		}

		public bool canShoot ()
		{
			return _view != null && _reload <= 0f;
		}

		/// <summary>
		/// The turret was put away: its barrels stop spinning.
		/// </summary>
		public void OnSwitchOff ()
		{
			endShoot ();
		}
	}

	/// <summary>
	/// Logic of the turret buildings: fires their weapon at the nearest enemy in range.
	/// </summary>
	abstract class Building_TurretBase : Building
	{
		Weapon		_weapon;
		bool		_shooting;

		protected override void _onInit ()
		{
			var data = getData<BuildingTurretData> ();
			_weapon = Weapon.createWeapon (_view.GetComponentInChildren<ChildTurret> (), data.weapon, getUpgradedData (), true);
		}

		/// <summary>
		/// Aims before the weapon turns, so a target it can follow is fired at every reload.
		/// </summary>
		protected override void _onUpdate (float dt)
		{
			Enemy target = null;
			float best = _weapon.data.range * _weapon.data.range;
			var pos = _view.transform.position;
			var list = GameWorld.S.enemyList;
			for (int i = 0, cnt = list.Count; i < cnt; ++i)
			{
				float d = (list [i].transform.position - pos).sqrMagnitude;
				if (d <= best)
				{
					best = d;
					target = list [i];
				}
			}
			if (target != null)
				_weapon.targetTo (target.transform.position);
			_weapon.update (dt);
			if ((target != null) != _shooting)
			{
				_shooting = target != null;
				if (_shooting)
					_weapon.beginShoot ();
				else
					_weapon.endShoot ();
			}
			if (_shooting && !_weapon.isRotating ())
				_weapon.tryShoot ();
		}

		protected override void _onBeforeKill ()
		{
			_weapon.endShoot ();
		}
	}
}
