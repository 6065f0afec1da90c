using GameData.Upgrades;

namespace GameData
{
	public class DifficultyData : NamedData
	{
		public float hpK = 1f;
		public float armorK = 1f;
	}

	public class ResistData
	{
		public DamageType resistance;
		/// <summary>
		/// Share of the damage taken off, 0-100.
		/// </summary>
		public int percent;
	}

	/// <summary>
	/// Data whose stats upgrades change: getData gives a fresh copy of the stats.
	/// </summary>
	public class UpgradableData : NamedData, IUpgradableItem
	{
		public UpgradedData stats = new UpgradedData();

		public virtual UpgradedData getData(ExtraUpgrade ex)
		{
			return stats.clone();
		}
	}

	/// <summary>
	/// A weapon: stats holds bullet, fireRate (shots a minute), damage and count (bullets a shot).
	/// </summary>
	public class WeaponData : NamedData
	{
		/// <summary>
		/// Name of the enemy's WeaponRef to mount the view on; empty for the built-in turret.
		/// </summary>
		public string refPoint = "";
		public string view;
		public float bulletSpeed;
		public float range;
		/// <summary>
		/// Degrees a second.
		/// </summary>
		public float turnSpeed;
		public DamageType damageType = DamageType.Physical;
		public UpgradedData stats = new UpgradedData();

		public UpgradedData getData()
		{
			return stats.clone();
		}
	}

	public class EnemyData : NamedData
	{
		/// <summary>
		/// Pool path "enemy/" + view.
		/// </summary>
		public string view;
		public string color;
		public WeaponData[] weapons = new WeaponData[0];
		public int hp;
		public int armor;
		/// <summary>
		/// AI.AIController.create takes it.
		/// </summary>
		public string aiController;
		public int spawnPower;
		public float speed;
		public float acceleration;
		public float turnSpeed;
		public bool isBoss;
		public ResistData[] resistance = new ResistData[0];
	}

	public class PlayerTurretData : UpgradableData
	{
		public string prefabName;
		public WeaponData weapon;
		public bool showReload;

		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return weapon.getData();
		}
	}

	/// <summary>
	/// The logic class is Game. plus the data class's name.
	/// </summary>
	public class BuildingData : UpgradableData
	{
		/// <summary>
		/// Prefab "building/" + view.
		/// </summary>
		public string view;
	}

	public class BuildingTurretData : BuildingData
	{
		public WeaponData weapon;

		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return weapon.getData();
		}
	}

	public class Building_ActionsSpeedUp : BuildingData
	{
	}

	public class Building_ShieldGenerator : BuildingData
	{
	}

	public class Building_EnergyGenerator : BuildingData
	{
		public float restoreSpeed_time;
	}

	public class Building_HitPointsGenerator : BuildingData
	{
		public float restoreSpeed_time;
	}

	public class Building_MinigunTurret : BuildingTurretData
	{
	}

	public class Building_CannonTurret : BuildingTurretData
	{
	}

	public class Building_AntiAirTurret : BuildingTurretData
	{
	}

	public class BaseData : UpgradableData
	{
		public int energyRestoreAmount;
		/// <summary>
		/// Gold.
		/// </summary>
		public int energyRestoreCost;
	}

	public class TurretShieldData : UpgradableData
	{
		public float shieldSize;
	}

	public class AbilityData : UpgradableData
	{
		/// <summary>
		/// The logic class: Game. plus this.
		/// </summary>
		public string logic;
		/// <summary>
		/// Seconds.
		/// </summary>
		public float cooldown;
	}

	public class AbilityDefenceData : AbilityData
	{
		public string useSound;
	}

	public class AbilityMinesData : AbilityData
	{
		public int gridX;
		public int gridZ;
	}

	public class AbilityTurretData : AbilityData
	{
		public float damageMultiplier = 1f;
		public float fireRateMultiplier = 1f;
	}

	public class AreaAbilityData : AbilityData
	{
		/// <summary>
		/// The pointer's looped sound.
		/// </summary>
		public string view;
	}

	public class AbilityAOEData : AreaAbilityData
	{
		public string useSound;
	}

	public class AbilityStunData : AreaAbilityData
	{
		public string useSound;
	}
}
