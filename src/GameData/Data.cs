using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace GameData
{
	/// <summary>
	/// The lists of the data file; names are unique across all of them.
	/// </summary>
	public enum DataType
	{
		Difficulty,
		Enemy,
		PlayerTurret,
		Building,
		Base,
		Ability,
		Upgrade,
		Achievment,
	}

	public enum DamageType
	{
		None,
		Physical,
		Energy,
		EMP,
	}

	public enum LayerType
	{
		None,
	}

	/// <summary>
	/// The game's static data, loaded once from Resources/data/gamedata.
	/// </summary>
	public static class Data
	{
		public const string fileName = "data/gamedata";

		static Dictionary<DataType, NamedData[]> _lists;
		static Dictionary<string, NamedData> _byName;

		public static GlobalData globals { get; private set; }
		public static LevelData[] levels { get; private set; }

		public static void create()
		{
			var asset = Resources.Load<TextAsset>(fileName);
			if (asset == null)
				throw new Exception("Cannot load game data '" + fileName + "'");

			var reader = new ttSerialize.ObjectReader(false);
			reader.register(new Serializer_Reference());
			DataFile file;
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(asset.text)))
			{
				file = (DataFile)reader.read(stream, fileName);
			}

			globals = file.globals;
			levels = file.levels;
			_lists = new Dictionary<DataType, NamedData[]>();
			_byName = new Dictionary<string, NamedData>();
			_add(DataType.Difficulty, file.difficulties);
			_add(DataType.Enemy, file.enemies);
			_add(DataType.PlayerTurret, file.turrets);
			_add(DataType.Building, file.buildings);
			_add(DataType.Base, file.bases);
			_add(DataType.Ability, file.abilities);
			_add(DataType.Upgrade, file.upgrades);
			_add(DataType.Achievment, file.achievments);
			Debug.Log("Game data loaded: " + _byName.Count + " items, " + levels.Length + " levels");
		}

		static void _add(DataType type, NamedData[] items)
		{
			_lists[type] = items;
			foreach (var item in items)
				_byName[item.name] = item;
		}

		/// <summary>
		/// Every item of the list that is a T, in file order.
		/// </summary>
		public static IEnumerable<T> get<T>(DataType type) where T : NamedData
		{
			return _lists[type].OfType<T>().ToArray();
		}

		/// <summary>
		/// Throws when the list has no item of that name.
		/// </summary>
		public static T get<T>(string name, DataType type) where T : NamedData
		{
			foreach (var item in _lists[type])
			{
				if (item.name == name)
					return (T)item;
			}
			throw new Exception("No " + type + " data named '" + name + "'");
		}

		/// <summary>
		/// Any item by name, or null.
		/// </summary>
		public static NamedData find(string name)
		{
			NamedData res = null;
			if (_byName != null && name != null)
				_byName.TryGetValue(name, out res);
			return res;
		}
	}

	/// <summary>
	/// The root object of the data file.
	/// </summary>
	class DataFile
	{
		public GlobalData globals;
		public LevelData[] levels;
		public DifficultyData[] difficulties;
		public EnemyData[] enemies;
		public PlayerTurretData[] turrets;
		public BuildingData[] buildings;
		public NamedData[] bases;
		public AbilityData[] abilities;
		public Upgrades.UpgradeData[] upgrades;
		public Achievments.AchievmentData[] achievments;
	}

	public class GlobalData
	{
		public int startupGold;
		public int startupSilver;
		/// <summary>
		/// Daily visit rewards: days 1-4 pay silver, day 5 pays gold.
		/// </summary>
		public int[] everyDay;
		public GlobalTutorialData[] tutorial;
		public float shopConnectionTimeout;
	}

	public class GlobalTutorialData
	{
		/// <summary>
		/// Window name as GameManager.checkTutorial gets it (case ignored).
		/// </summary>
		public string window;
		/// <summary>
		/// LocDB key of the text.
		/// </summary>
		public string text;
		public string image;
	}

	public class NamedData
	{
		public string name;
	}

	/// <summary>
	/// A reference to data by name, resolved on use; a data file or profile stores only the name.
	/// </summary>
	public class DataRef
	{
		string _name;

		public DataRef(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Names are unique across every list, so the type is not kept.
		/// </summary>
		public DataRef(NamedData data, DataType type)
		{
			_name = data.name;
		}

		/// <summary>
		/// The data, or null when it is gone or not a T.
		/// </summary>
		public T get<T>() where T : NamedData
		{
			return Data.find(_name) as T;
		}

		public string getName()
		{
			return _name;
		}

		public bool isValid()
		{
			return Data.find(_name) != null;
		}
	}

	/// <summary>
	/// Reads tags with the prefix "ref" into a DataRef.
	/// </summary>
	public class Serializer_Reference : ttSerialize.ISerializer
	{
		public string prefix
		{
			get { return "ref"; }
		}

		public object read(string text)
		{
			return new DataRef(text);
		}
	}
}
