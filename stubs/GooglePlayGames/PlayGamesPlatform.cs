// Stand-in for Google Play Games (sign-in, achievements and cloud saves): a local player signs in at once and always
// succeeds; achievement progress is kept in memory; saved games are files in a folder on this machine (env GPGS_SAVE_DIR,
// else <persistentDataPath>/gpgs_saves), so what is committed is read back.
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser
	{
		public string id;
		public string userName;
		public bool authenticated;
	}

	public class PlayGamesPlatform
	{
		static PlayGamesPlatform _instance;

		public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();
		// Achievement id -> progress in percent (0..100).
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly ISavedGameClient _savedGames = new FileSavedGameClient();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayGamesPlatform();
				}
				return _instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("GPGS: activated");
			return Instance;
		}

		// Null until the player has signed in.
		public ISavedGameClient SavedGame
		{
			get { return localUser.authenticated ? _savedGames : null; }
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			localUser.authenticated = true;
			localUser.userName = Environment.UserName;
			localUser.id = "local_" + localUser.userName;
			Debug.Log("GPGS: signed in as " + localUser.userName + (silent ? " (silent)" : ""));
			if (callback != null)
			{
				callback(true);
			}
		}

		public bool IsAuthenticated()
		{
			return localUser.authenticated;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok)
			{
				double old;
				achievements.TryGetValue(achievementID, out old);
				achievements[achievementID] = Math.Max(old, progress);
				Debug.Log("GPGS: achievement " + achievementID + " progress " + achievements[achievementID]);
			}
			if (callback != null)
			{
				callback(ok);
			}
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("GPGS: achievements UI (" + achievements.Count + " with progress)");
			foreach (var a in achievements)
			{
				Debug.Log("GPGS:   " + a.Key + ": " + a.Value + "%");
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
	}
}
