/*
 * Player turret shield whose energy serves as hit points and sets its visible length. Values come
 * from the profile's upgraded data plus the shared modifiers, and _updateValues runs again on each
 * shield change. Energy comes back in steps, and each hit restarts the step timer. At zero energy
 * the shield is hidden, and onDamage absorbs every hit fully.
 */
using UnityEngine;

using Game;
using ttCore;

/// <summary>
/// Shield for player turret
/// </summary>
public class TurretShield : MonoBehaviour, IDamageable
{
	public GameObject	damageFX = null;

	public float		minSize = 0.1f;

	private int		_energy;
	private int		_maxEnergy;
	private int		_restoreHp;

	private float		_restoreTime;
	private float		_restoreTimer;

	GameData.Upgrades.UpgradedData uData;

	float			_minScale;
	float			_maxScale;

	GameData.TurretShieldData _data;

	public void init (GameData.TurretShieldData data)
	{
		_data = data;
		var profile = GameManager.currentProfile;
		uData = profile.getUpgradedData (_data);

		GameWorld.S.modifiers.onShieldChanged += _updateValues;
		_updateValues (GameWorld.S.modifiers, true);

		_energy = _maxEnergy;
	}
	private void _updateValues (Modifiers m, bool increased)
	{
		_maxEnergy = uData.shieldHp + m.turretShieldHp;
		// The interval is at least 0.01 s, so the restore loop in Update always ends.
		_restoreTime = Mathf.Max (0.01f, uData.duration + m.turretShieldSpeed);
		// Each step heals at least a third of max energy: max 90 with healHp 10 gives 30.
		_restoreHp = (int)Mathf.Max (uData.healHp + m.turretShieldAmount, _maxEnergy / 3);

		// A rise refills the shield; a drop only clamps the current energy.
		_energy = increased ? _maxEnergy : Mathf.Min (_energy, _maxEnergy);
		_restoreTimer = Mathf.Min (_restoreTimer, _restoreTime);

		_maxScale = _data.shieldSize + m.turretShieldSize;
		_minScale = Mathf.Min (_maxScale, minSize);

		_updateShieldSize ();
	}

	public GameObject getOnDamageFX()
	{
		return damageFX;
	}

	// Update is called once per frame
	void Update ()
	{
		if (_energy < _maxEnergy)
		{
			var dt = GameTime.deltaTime;
			_restoreTimer += dt;
			// Catches up several steps after a long frame: interval 0.5 with dt 1.2 restores twice
			// and keeps 0.2.
			while (_restoreTimer >= _restoreTime)
			{
				_restoreTimer -= _restoreTime;
				_energy = Mathf.Clamp (_energy + _restoreHp, 0, _maxEnergy);
				_updateShieldSize ();
				if (_energy == _maxEnergy)
				{
					_restoreTimer = 0;
					break;
				}
			}
		}
	}
	void _updateShieldSize ()
	{
		if (_energy == 0)
			this.setVisible (false);
		else
		{
			this.setVisible (true);
			var progress = Mathf.Clamp01 ((float)_energy / (float)_maxEnergy);
			// Length runs from _minScale when empty to _maxScale when full; only z is scaled.
			var size = Mathf.Lerp (_minScale, _maxScale, progress);
			transform.localScale = new Vector3(1, 1, size);
		}
	}

	public int onDamage (int amount, GameData.DamageType weaponType = GameData.DamageType.None)
	{
		_energy = Mathf.Clamp (_energy - amount, 0, _maxEnergy);
		_updateShieldSize ();
		_restoreTimer = 0;
		return 0;	// no overflow
	}

}
