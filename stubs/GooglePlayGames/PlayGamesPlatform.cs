// Stand-in for Google Play Games (sign-in, achievements UI and cloud saves): the local user signs in at once and always
// succeeds; saved games are files in a folder on this machine (env GPGS_SAVE_DIR, else <persistentDataPath>/gpgs_saves),
// so what is committed is read back.
using System;
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform _instance;

		bool _authenticated;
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

		// Null until the player has signed in.
		public ISavedGameClient SavedGame
		{
			get { return _authenticated ? _savedGames : null; }
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			_authenticated = true;
			Debug.Log("GPGS: signed in as " + Environment.UserName + (silent ? " (silent)" : ""));
			if (callback != null)
			{
				callback(true);
			}
		}

		// No progress is ever reported to the service here, so the list it would show is empty.
		public void ShowAchievementsUI()
		{
			Debug.Log("GPGS: achievements UI (none unlocked)");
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
