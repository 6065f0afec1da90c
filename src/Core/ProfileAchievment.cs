using System;
using System.IO;
using Core.Achievments;
using GameData;
using GameData.Achievments;
using GameData.Upgrades;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// A profile's progress on one achievement. Only the name, counter and done flag are saved;
	/// restore binds the data and the check again after a load.
	/// </summary>
	public class ProfileAchievment
	{
		private string _name;
		private int _counter;
		private bool _done;

		private AchievmentData _data;
		private AchievmentCheck _check;

		public void create(AchievmentData data)
		{
			_name = data.name;
			_counter = 0;
			_done = false;
			_bind(data);
		}

		/// <summary>
		/// Throws when the data file no longer has this achievement.
		/// </summary>
		public void restore()
		{
			_bind(GameData.Data.get<AchievmentData>(_name, DataType.Achievment));
		}

		private void _bind(AchievmentData data)
		{
			_data = data;
			// The check for condition AKillUnitType is Core.Achievments.KillUnitType.
			var tname = "Core.Achievments." + data.condition.GetType().Name.Substring(1);
			var t = Type.GetType(tname);
			if (t == null)
				throw new Exception("No achievment check '" + tname + "'");
			_check = (AchievmentCheck)Activator.CreateInstance(t);
			_check.restore(data.condition, this);
		}

		public void save(StreamWriter sw)
		{
			sw.WriteLine("\t\t<ProfileAchievment class=\"Core.ProfileAchievment\">");
			sw.WriteLine("\t\t\t<s__name>" + _name + "</s__name>");
			sw.WriteLine("\t\t\t<i__counter>" + _counter + "</i__counter>");
			sw.WriteLine("\t\t\t<b__done>" + _done + "</b__done>");
			sw.WriteLine("\t\t</ProfileAchievment>");
		}

		public string getName()
		{
			return _name;
		}

		public AchievmentData getData()
		{
			return _data;
		}

		public int getCounter()
		{
			return _counter;
		}

		public void incrementCounter()
		{
			_counter++;
		}

		public void onAbilityUsed(AbilityData data)
		{
			_check.onAbilityUsed(data);
		}

		public void onEnemyKilled(EnemyData data)
		{
			_check.onEnemyKilled(data);
		}

		public void onItemUpgraded(UpgradeData data, int newLevel)
		{
			_check.onItemUpgraded(data, newLevel);
		}

		public void onMissionEnded()
		{
			_check.onMissionEnded();
		}

		/// <summary>
		/// When the counter has reached the achievement's count and it is not done yet, marks it
		/// done, pays its reward to p and returns true.
		/// </summary>
		public bool canAdvance(Profile p)
		{
			if (_done || _counter < _data.count)
				return false;

			_done = true;
			Debug.Log("Achievment reached: " + _name);
			p.changeGold(_data.gold);
			p.changeSilver(_data.silver);
			return true;
		}
	}
}
