using System;
using System.IO;
using System.Reflection;

namespace GameData.Upgrades
{
	public interface IUpgradableItem
	{
		UpgradedData getData(ExtraUpgrade ex);
	}

	/// <summary>
	/// An item's stats as upgrades leave them. Each kind of item reads the ones it has.
	/// </summary>
	public class UpgradedData
	{
		/// <summary>
		/// Seconds: of an ability, the speed-up building's cooldown cut, the shield's restore period.
		/// </summary>
		public float duration;
		public int count;
		public float radius;
		public int damage;
		public int energy;
		public float amount;
		public int hp;
		public int shieldHp;
		public int healHp;
		public string bullet;
		/// <summary>
		/// Shots a minute.
		/// </summary>
		public int fireRate;

		public UpgradedData clone()
		{
			return (UpgradedData)MemberwiseClone();
		}

		/// <summary>
		/// Adds each number of change to this one; a string that is set replaces this one's.
		/// </summary>
		public void add(UpgradedData change)
		{
			foreach (var f in typeof(UpgradedData).GetFields())
			{
				var v = f.GetValue(change);
				if (f.FieldType == typeof(int))
					f.SetValue(this, (int)f.GetValue(this) + (int)v);
				else if (f.FieldType == typeof(float))
					f.SetValue(this, (float)f.GetValue(this) + (float)v);
				else if (!string.IsNullOrEmpty((string)v))
					f.SetValue(this, v);
			}
		}
	}

	/// <summary>
	/// Bonuses kept in the profile besides the upgrades.
	/// </summary>
	public class ExtraUpgrade
	{
		public int extraSilver;

		public void save(StreamWriter sw)
		{
			sw.WriteLine("\t\t<i_extraSilver>" + extraSilver + "</i_extraSilver>");
		}
	}

	public class UpgradeRequirement
	{
		/// <summary>
		/// An UpgradeData.
		/// </summary>
		public DataRef name;
		public int level;
	}

	public class UpgradeData : NamedData
	{
		/// <summary>
		/// The item it changes (or opens).
		/// </summary>
		public DataRef obj;
		/// <summary>
		/// Level 1 opens the item for the loadout.
		/// </summary>
		public bool openItem;
		public int minPlayerLevel;
		public UpgradeRequirement[] needOpenAll;
		/// <summary>
		/// levels[i] is the change level i+1 adds to the item's stats.
		/// </summary>
		public UpgradedData[] levels = new UpgradedData[0];

		/// <summary>
		/// Adds the changes of levels 1 to level (at most the last) to res.
		/// </summary>
		public void doChange(int level, UpgradedData res)
		{
			for (var i = 0; i < level && i < levels.Length; i++)
				res.add(levels[i]);
		}
	}

	/// <summary>
	/// A one-level upgrade bought for cost gold; a free one counts as owned.
	/// </summary>
	public class UpgradeSingle : UpgradeData
	{
		public int cost;
	}
}
