/*
 * Game-side building logic that sits beside a BaseBuilding view. attachBuildingLogic picks the
 * class by reflection from the data type's name inside the Game namespace, links it to the view
 * and then runs init, which stores the data and calls the subclass _onInit. The view later drives
 * update and onBeforeKill. Each subclass with its own code pushes values into the shared GameWorld
 * modifiers on init and resets them in _onBeforeKill.
 */
using System;

using UnityEngine;

using GameData;


namespace Game
{
	abstract class Building
	{
		protected BaseBuilding		_view { get; private set; }

		BuildingData			_data = null;
		/// <summary>
		/// Casts the stored data; asking for a type the data is not throws InvalidCastException.
		/// </summary>
		public T getData<T> () where T : BuildingData
		{
			return (T)_data;
		}
		// this data changed by lab
		GameData.Upgrades.UpgradedData		_upgradedData = null;
		public GameData.Upgrades.UpgradedData	getUpgradedData ()
		{
			return _upgradedData;
		}

		void init (BaseBuilding view, BuildingData data, GameData.Upgrades.UpgradedData changedData)
		{
			_view = view;
			_data = data;
			_upgradedData = changedData;
			_onInit ();
		}
		public void update (float dt)
		{
			_onUpdate (dt);
		}
		public void onBeforeKill ()
		{
			_onBeforeKill ();
		}

		public static Game.Building attachBuildingLogic (BaseBuilding view, BuildingData data, GameData.Upgrades.UpgradedData changedData)
		{
			// E.g. data of type GameData.Building_EnergyGenerator resolves to
			// Game.Building_EnergyGenerator; Type.GetType with a bare name searches only the
			// calling assembly and mscorlib.
			var tname = "Game." + data.GetType ().Name;
			try
			{
				var t = System.Type.GetType (tname);
				var retVal = Activator.CreateInstance (t) as Game.Building;
				// setLogic runs before init, so the view already holds the logic when _onInit
				// executes.
				view.setLogic (retVal);
				retVal.init (view, data, changedData);
				return retVal;
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogException (e);
				throw new Exception ("Cannot create building class '"+tname+"'", e);
			}
		}

		protected abstract void	_onInit ();
		protected abstract void	_onUpdate (float dt);
		protected abstract void	_onBeforeKill ();
	}

	class Building_ActionsSpeedUp : Building
	{
		protected override void _onInit ()
		{
			var cd = getUpgradedData ();
			var m = GameWorld.S.modifiers;
			// The upgraded duration and amount are reused as the action cooldown and the silver
			// reward multiplier; _onBeforeKill sets them back to 0 and 1.
			m.actionCooldown = cd.duration;
			m.mulSilverReward = cd.amount;
		}
		protected override void _onUpdate (float dt)
		{
		}
		protected override void _onBeforeKill ()
		{
			var m = GameWorld.S.modifiers;
			m.actionCooldown = 0f;
			m.mulSilverReward = 1f;
		}
	}

	class Building_AntiAirTurret : Building_TurretBase
	{
	}

	class Building_CannonTurret : Building_TurretBase
	{
	}

	class Building_EnergyGenerator : Building
	{
		protected override void _onInit ()
		{
			var gd = getData<GameData.Building_EnergyGenerator> ();
			var cd = getUpgradedData ();
			var m = GameWorld.S.modifiers;
			m.energyAdd = cd.energy;
			m.energyRestoreSpeed = gd.restoreSpeed_time;
			m.energyRestoreAmount = cd.amount;
			// true marks the values as raised; _onBeforeKill zeroes them and passes false.
			m.doEnergyChanged (true);
		}
		protected override void _onUpdate(float dt)
		{
		}
		protected override void _onBeforeKill()
		{
			var m = GameWorld.S.modifiers;
			m.energyAdd = 0;
			m.energyRestoreSpeed = 0;
			m.energyRestoreAmount = 0;
			m.doEnergyChanged (false);
		}
	}

	class Building_HitPointsGenerator : Building
	{
		protected override void _onInit ()
		{
			var gd = getData<GameData.Building_HitPointsGenerator> ();
			var cd = getUpgradedData ();
			var m = GameWorld.S.modifiers;
			m.baseHpAdd = cd.hp;
			m.baseHpRestoreSpeed = gd.restoreSpeed_time;
			m.baseHpRestoreAmount = cd.amount;
			m.doBaseHpChanged(true);
		}
		protected override void _onUpdate(float dt)
		{
		}
		protected override void _onBeforeKill()
		{
			var m = GameWorld.S.modifiers;
			m.baseHpAdd = 0;
			m.baseHpRestoreSpeed = 0;
			m.baseHpRestoreAmount = 0;
			m.doBaseHpChanged(false);
		}
	}

	class Building_MinigunTurret : Building_TurretBase
	{
	}

	class Building_ShieldGenerator : Building
	{
		protected override void _onInit ()
		{
			var cd = getUpgradedData ();
			var m = GameWorld.S.modifiers;
			m.turretShieldHp = cd.shieldHp;
			m.turretShieldSize = cd.amount;
			m.doShieldChanged (true);
		}
		protected override void _onUpdate(float dt)
		{
		}
		protected override void _onBeforeKill()
		{
			var m = GameWorld.S.modifiers;
			m.turretShieldHp = 0;
			m.turretShieldSize = 0;
			m.doShieldChanged (false);
		}
	}

}
