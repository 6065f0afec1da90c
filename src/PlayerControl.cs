/*
 * Owns the player's set of turrets. init builds one hidden view and weapon for each static data
 * entry, and setCurrentTurret shows one at a time. Every weapon is updated each frame, not only
 * the selected one, so hidden turrets keep updating. doFire, targetTo and targetToZero act on the
 * current turret, which is null after init until setCurrentTurret has been called.
 */
using UnityEngine;

using Game;

using ttCore;


class PlayerControl : MonoBehaviour
{
	class TurretInfo
	{
		public ChildTurret			view;
		public GameData.PlayerTurretData	data;
		public Weapon				weapon;
	}

	TurretInfo[]				_turrets = null;
	TurretShield				_shield = null;

	TurretInfo				_currentTurrent = null;
	int					_currentTurrentId = 0;

	// Use this for initialization
	void Start ()
	{
		if (!Application.isPlaying)
			return;
	}
	public void init (GameData.PlayerTurretData[] staticData)
	{
		var profile = GameManager.currentProfile;

		_shield = GetComponentInChildren<TurretShield> ();
		_shield.init (GameData.Data.get<GameData.TurretShieldData> ("turret_shield", GameData.DataType.Base));

		var container = GetComponentInChildren<ttGizmoView> ();

		int cnt = staticData.Length;
		_turrets = new TurretInfo[cnt];

		for (int i = 0; i < cnt; ++i)
		{
			var ti = new TurretInfo { data = staticData [i] };
			_turrets [i] = ti;

			// Upgraded values come from the current profile and feed both the weapon and the
			// bullet cache.
			var uData = profile.getUpgradedData (ti.data);

			var go = ttExtensions.createInstance ("player/" + ti.data.prefabName);
			container.gameObject.addChildResetPRS (go);
			ti.view = go.GetExistingComponent<ChildTurret> ();
			ti.weapon = Game.Weapon.createWeapon (ti.view, ti.data.weapon, uData, true);
			if (ti.data.showReload)
				BarManager.S.setReloadBar (ti.weapon);
			Debug.Log ("turret created: " + staticData [i].name + "->" + ti.weapon.GetType().Name);

			ti.view.gameObject.SetActive (false);

			if (!string.IsNullOrEmpty (uData.bullet))
				GameWorld.S.cacheBullet (uData.bullet, ti.data.weapon.bulletSpeed, uData.fireRate, uData.count);
		}

		_currentTurrent = null;
	}
	public void setCurrentTurret (int index)
	{
		var oldTurret = _currentTurrent;

		_currentTurrent = _turrets [index];

		_currentTurrentId = index;
		if (oldTurret != null)
		{
			// The new turret copies the old one's local rotation, so switching keeps the aim.
			if (_currentTurrent != null)
				_currentTurrent.view.transform.localRotation = oldTurret.view.transform.localRotation;
			oldTurret.view.gameObject.SetActive (false);
		}
		if (_currentTurrent != null)
		{
			_currentTurrent.view.gameObject.SetActive (true);
			Debug.Log ("turret selected: " + _currentTurrent.weapon.GetType().Name);
		}
		// The first selection raises no switch event because there is no old weapon.
		if (oldTurret != null && _currentTurrent != null)
			GameWorld.S.doOnWeaponSwitch (oldTurret.weapon, _currentTurrent.weapon);
	}
	public void setNextTurret ()
	{
		// Wraps around: with 3 turrets, id 2 goes to 0.
		setCurrentTurret ((_currentTurrentId + 1) % _turrets.Length);
	}

	// Update is called once per frame
	void Update ()
	{
		if (_turrets == null)
			return;

		var dt = ttCore.GameTime.deltaTime;
		for (int i = 0, cnt = _turrets.Length; i < cnt; ++i)
		{
			var ti = _turrets [i];
			ti.weapon.update (dt);
		}
	}
	public void doFire ()
	{
		_currentTurrent.weapon.tryShoot ();
	}
	public void targetTo (Vector3 position)
	{
		_currentTurrent.weapon.targetTo (position);
	}
	public void targetToZero ()
	{
		_currentTurrent.weapon.setDir (0f);
	}
}
