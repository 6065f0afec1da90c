using System;
using UnityEngine;
using GameData;
using GameData.Upgrades;

namespace Game
{
	/// <summary>
	/// Logic of one weapon of the player or of an enemy, aiming its view and firing bullets.
	/// </summary>
	class Weapon
	{
		public static Weapon createWeapon(ChildTurret view, WeaponData data, UpgradedData uData, bool isPlayer)
		{
			throw new NotImplementedException("issue #4");
		}

		public void update(float dt)
		{
			throw new NotImplementedException("issue #4");
		}

		public void targetTo(Vector3 target, bool instant = false)
		{
			throw new NotImplementedException("issue #4");
		}

		public void setDir(float angleDeg, bool instant = false)
		{
			throw new NotImplementedException("issue #4");
		}

		public bool isRotating()
		{
			throw new NotImplementedException("issue #4");
		}

		public void beginShoot()
		{
			throw new NotImplementedException("issue #4");
		}

		public bool tryShoot()
		{
			throw new NotImplementedException("issue #4");
		}

		public void endShoot()
		{
			throw new NotImplementedException("issue #4");
		}

		public bool canShoot()
		{
			throw new NotImplementedException("issue #4");
		}

		public void OnSwitchOff()
		{
			throw new NotImplementedException("issue #4");
		}
	}

	/// <summary>
	/// Logic of the turret buildings: fires their weapon at the nearest enemy in range.
	/// </summary>
	abstract class Building_TurretBase : Building
	{
		protected override void _onInit()
		{
			throw new NotImplementedException("issue #4");
		}

		protected override void _onUpdate(float dt)
		{
			throw new NotImplementedException("issue #4");
		}

		protected override void _onBeforeKill()
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
