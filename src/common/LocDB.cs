using System;
using System.Collections.Generic;
using UnityEngine;

namespace common
{
	/// <summary>
	/// Texts by key, from Resources/data/strings: one "key=text" a line. An unknown key comes back as itself.
	/// </summary>
	public static class LocDB
	{
		public const string fileName = "data/strings";

		static Dictionary<string, string> _strings;

		public static string Get(string key)
		{
			if (_strings == null)
				_load();

			string res;
			return key != null && _strings.TryGetValue(key, out res) ? res : key;
		}

		static void _load()
		{
			_strings = new Dictionary<string, string>();
			var asset = Resources.Load<TextAsset>(fileName);
			if (asset == null)
			{
				Debug.LogWarning("Cannot load strings '" + fileName + "'");
				return;
			}

			foreach (var line in asset.text.Split('\n'))
			{
				var i = line.IndexOf('=');
				if (i > 0)
					_strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
		}
	}
}
