/*
 * Achievement condition checks: each subclass receives game events (ability used, enemy killed,
 * item upgraded, mission ended) and increments its parent profile achievement's counter when the
 * event matches its condition. restore must run before any event, because every acting handler
 * reads _parent and, for typed checks, _data cast to its own condition subclass. Events a check
 * ignores are empty overrides.
 */
using GameData.Achievments;
using Stores;
using UnityEngine;

namespace Core.Achievments
{
    abstract class AchievmentCheck
    {
        protected ACondition _data;
        protected ProfileAchievment _parent;

        public abstract void onAbilityUsed(GameData.AbilityData data);
		public abstract void onEnemyKilled(GameData.EnemyData data);
		public abstract void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel);
		public abstract void onMissionEnded();

		public AchievmentCheck()
        {
        }

        /// <summary>
        /// Binds the condition data and the profile achievement whose counter is incremented;
        /// without this call, _parent is null on the first matching event.
        /// </summary>
        public void restore(ACondition data, ProfileAchievment parent)
        {
            _data = data;
            _parent = parent;
        }
    }

	class KillUnitTotal : AchievmentCheck
	{
		public KillUnitTotal() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data)
		{
			_parent.incrementCounter();
		}

		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel){}
		public override void onMissionEnded() { }
		public override void onAbilityUsed(GameData.AbilityData data) {	}
	}

	class KillUnitType : AchievmentCheck
	{
		public KillUnitType() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data)
		{
			// Requires the condition passed to restore to be an AKillUnitType; the as cast yields
			// null for any other type.
			AKillUnitType c = _data as AKillUnitType;
			if (data.name == c.typeName)
			{
				_parent.incrementCounter();
			}
		}

		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel) { }
		public override void onMissionEnded() { }
		public override void onAbilityUsed(GameData.AbilityData data) { }
	}

	class KillUnitTypes : AchievmentCheck
	{
		public KillUnitTypes() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data)
		{
			AKillUnitTypes c = _data as AKillUnitTypes;

			// At most one increment per kill: break stops at the first matching name, so a type
			// listed twice in types still adds one.
			for (int i = 0; i < c.types.Length; ++i)
			{
				string s = c.types[i];

				if (s == data.name)
				{
					_parent.incrementCounter();
					break;
				}
			}
		}

		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel) { }
		public override void onMissionEnded() { }
		public override void onAbilityUsed(GameData.AbilityData data) { }
	}

	class NoBaseDamage : AchievmentCheck
	{
		public NoBaseDamage() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data) { }
		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel) { }
		public override void onMissionEnded()
		{
			// Counts a won mission whose total base damage stayed at or under the maximum; for
			// example, with max 0, a total of 0 counts and a total of 1 does not.
			if (GlobalCtx.S.g_playerWin && GlobalCtx.S.g_baseTotalDamage <= GlobalCtx.S.g_baseMaxDamage)
			{
				_parent.incrementCounter();
			}
		}
		public override void onAbilityUsed(GameData.AbilityData data)
		{
		}
	}

	class NumUpgrades : AchievmentCheck
	{
		public NumUpgrades() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data) { }

		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel)
		{
			ANumUpgrades c = _data as ANumUpgrades;
			// Adds one per upgrade event of the named item, regardless of the newLevel value.
			if (data.name == c.upgName)
			{
				_parent.incrementCounter();
			}
		}

		public override void onMissionEnded() { }
		public override void onAbilityUsed(GameData.AbilityData data)
		{
		}
	}

	class UseAbility : AchievmentCheck
	{
		public UseAbility() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data){}
		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel){}
		public override void onMissionEnded() { }

		public override void onAbilityUsed(GameData.AbilityData data)
		{
			AUseAbility c = _data as AUseAbility;
			if (data.name == c.abilityName)
			{
				_parent.incrementCounter();
			}
		}
	}

	class WinMissions : AchievmentCheck
	{
		public WinMissions() : base() { }

		public override void onEnemyKilled(GameData.EnemyData data) { }
		public override void onItemUpgraded(GameData.Upgrades.UpgradeData data, int newLevel) { }
		
		public override void onMissionEnded()
		{
			// Counts wins only; a lost mission leaves the counter unchanged.
			if (GlobalCtx.S.g_playerWin)
			{
				_parent.incrementCounter();
			}
		}

		public override void onAbilityUsed(GameData.AbilityData data) { }
	}
}
