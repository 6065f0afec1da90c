/*
 * Keeps the three save profile slots in memory and tracks which one is current. The constructor
 * points the file system at Android local storage when available and moves any external profile
 * files into it. load then reads every slot from disk, and create, setNew, select and delete
 * change slots afterward. load must run before any slot method, since the slot array is only
 * allocated there. Game events such as level end, kills and ability use reach the current profile
 * only while one is selected.
 */
using System;
using System.IO;
using System.Linq;
using ttCore;
using ttSerialize;
using UnityEngine;
using Random = System.Random;

namespace Core
{
	public class ProfileManager
	{
		public const int NUM_PROFILES = 3;

		private Profile[] _profiles;
		private Profile _current;

		public ProfileManager()
		{
			// The default path is set first, so the Android local storage path below can override
			// it only when it is not empty.
			FileSystem.persistentDataPath = Application.persistentDataPath;
			InitAndroidProfiles();
		}

		private void InitAndroidProfiles()
		{
			var localStoragePath = AndroidTool.GetLocalStorageDir();
			if (!string.IsNullOrEmpty(localStoragePath))
			{
				FileSystem.persistentDataPath = localStoragePath;
			}

			var externalPath = AndroidTool.GetExternalStorageDir();
			if (string.IsNullOrEmpty(externalPath))
			{
				return;
			}
			
			Debug.Log("Trying copy extarnal profiles...");
			for (int i = 0; i < NUM_PROFILES; i++)
			{
				string profileFileName = Profile.GetProfileName(i);
				string profileDstPath = FileSystem.makeFullPath(profileFileName);
				if (File.Exists(profileDstPath))
				{
					// local profile is found, probably this is a restarted game
					continue;
				}
				string profileSrcPath = externalPath + "/" + profileFileName;
				if (File.Exists(profileSrcPath)) // test file for existing
				{
					try
					{
						Debug.Log("Copy profile: " + profileSrcPath + " to: " + profileDstPath);
						// Copy then delete moves the file. If either step throws, the error is
						// logged and the loop goes on to the next slot, so a failed delete leaves
						// the file in both places.
						File.Copy(profileSrcPath, profileDstPath);
						File.Delete(profileSrcPath);
					}
					catch (Exception e)
					{
						Debug.LogError(e.Message);
					}
				}
			}
		}

		/// <summary>
		/// creates profile from compressed buffer, from cloud for example
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="profileIndex"></param>
		public static Profile Unpack(byte[] buffer, int profileIndex)
		{
			// Returns null for a null or empty buffer, when unpacking yields no stream, or when
			// deserialization throws.
			if (buffer == null || buffer.Length == 0)
			{
				return null;
			}
			var objectReader = new ObjectReader(false);
			objectReader.register(new GameData.Serializer_Reference());

			string profileFileName = Profile.makeFileName(profileIndex);
			Profile profile = null;
			try
			{
				using (Stream memoryStream = Profile.UnpackToMemoryStream(buffer))
				{
					if (memoryStream != null)
					{
						profile = (Profile)objectReader.read(memoryStream, profileFileName);
					}
					else
					{
						Debug.Log("Profile #" + profileIndex + ": cannot unpack");
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Cannot load cloud Profile # " + profileIndex + " : " + e.Message);
			}
			return profile;
		}

		public void load()
		{
			// A fresh array drops any profiles loaded or created earlier; _current is not reset
			// here.
			_profiles = new Profile[NUM_PROFILES];
			var objectReader = new ObjectReader(false);
			objectReader.register(new GameData.Serializer_Reference());

			for (var i = 0; i < NUM_PROFILES; ++i)
			{
				Profile p = null;
				string profileFileName = Profile.makeFileName(i);
				
				// A null stream means the slot has no file, and the slot then stays null.
				using (Stream stream = Profile.OpenReadStream(i))
				{
					if (stream != null)
					{
						try
						{
							p = (Profile) objectReader.read(stream, profileFileName);
						}
						catch (Exception e)
						{
							Debug.LogError("Cannot load Profile # " + i + " : " + e.Message);
						}
					}
					else
					{
						Debug.Log("Profile #" + i + ": not exists");
					}
				}

				if (p != null)
				{
					try
					{
						// Each loaded profile is run through afterLoad and saved back at once. If
						// either step throws, the slot stays null even though the file was read.
						p.afterLoad();
						p.save();

						_profiles[i] = p;
						Debug.Log("Profile #" + i + ": LOADED");
					}
					catch (Exception e)
					{
						Debug.LogError("Cannot load profile from file '" + profileFileName + "': " + e.Message);
					}
				}
			}
		}

		public Profile get(int id)
		{
			// The id must be in 0..NUM_PROFILES-1 and load must have run; an empty slot returns
			// null.
			return _profiles[id];
		}

		public Profile getCurrent()
		{
			return _current;
		}

		public bool IsRealMoneySpended()
		{
			for (var i = 0; i < _profiles.Length; ++i)
			{
				var p = _profiles[i];
				if (p != null && p.hasSpentRealMoney())
				{
					return true;
				}
			}
			return false;
		}
		
		public Profile create(int id)
		{
			try
			{
				// The profile goes into the slot before saving, so a failed save still leaves it
				// in memory while the method returns null.
				var p = new Profile(id);
				p.createNew();
				_profiles[id] = p;
				p.save();
				Debug.Log("Profile #" + id + ": CREATED");
				return p;
			}
			catch (Exception e)
			{
				Debug.LogError("Profile #" + id + ": CREATE ERROR: " + e.Message);
			}
			return null;
		}

		public bool setNew(Profile p, int id)
		{
			if (p == null) return false;
			// This is checked before the slot is replaced so the selection follows the new
			// profile. When nothing is selected and the slot was empty, both sides are null, so
			// the new profile becomes current as well.
			bool isCurrent = _current == _profiles[id];
			_profiles[id] = p;
			if (isCurrent)
			{
				_current = p;
			}
			p.save();
			return true;
		}

		public bool select(int id)
		{
			// A negative id clears the selection and returns true. A valid id whose slot is empty
			// leaves _current null and returns false.
			if (id >= 0)
			{
				_current = _profiles[id];
				if (_current == null)
				{
					Debug.LogError("Profile: no profile selected - profile #" + id + " is NULL!");
					return false;
				}
				Debug.Log("Profile #" + id + ": SELECTED");
			}
			else
			{
				_current = null;
				Debug.Log("Profile: no profile selected!");
			}
			return true;
		}

		public void unselect()
		{
			select(-1);
		}

		public bool exists(int id)
		{
			return (_profiles[id] != null);
		}

		public void delete(int id)
		{
			if (_profiles[id] != null)
			{
				// The selection is cleared first so that _current never points at a removed slot.
				if (_current == _profiles[id])
				{
					unselect();
				}
				_profiles[id] = null;
				string profileFileName = Profile.makeFileName(id);
				Debug.Log("Profile #" + id + ": DELETING");

				FileSystem.deleteFile(profileFileName + "x");
			}
		}

		public void saveCurrent()
		{
			if (_current != null)
			{
				_current.save();
			}
		}

		public void onLevelEnd(bool isWin)
		{
			if (_current != null)
			{
				// The mission is closed on the profile before the achievement loop below queries
				// it.
				_current.onMissionEnded();
				// Each achievement the mission completed is paid once and listed for the intermission.
				for (var a = _current.checkAchievments(); a != null; a = _current.checkAchievments())
				{
					GlobalCtx.S.g_missionAchievments.Add(a.getName());
				}
			}
		}

		public void onEnemyKilled(Enemy e)
		{
			if (_current != null)
			{
				_current.onEnemyKilled(e.data);
			}
		}

		public void onAbilityUsed(GameData.AbilityData a)
		{
			if (_current != null)
			{
				_current.onAbilityUsed(a);
			}
		}
	}
}
