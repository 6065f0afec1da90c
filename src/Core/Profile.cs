/*
 * Holds one player's saved progress: gold and silver, current level, difficulty, equipped weapon
 * and building slots, bought upgrade levels, achievement progress, shown tutorials and a
 * daily-visit streak. Saving builds XML text by hand in WriteToStream, compresses it with CLZF2,
 * XORs it with a fixed key and writes it to the file from makeFileName plus "x". Reading reverses
 * this (XOR, then decompress) and hands back a stream of the XML text. After a profile is created
 * or loaded, afterLoad must run to create the extra-upgrade object, clamp the level, match
 * achievements to game data, grant startup upgrades and pick a valid difficulty. doUpgrade records
 * purchases, notifies achievements and can put newly opened items into free slots, while
 * getUpgradedData applies stored levels on top of an item's base stats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using GameData;
using GameData.Achievments;
using GameData.Upgrades;
using UnityEngine;

namespace Core
{
    public class Profile
    {
        /// <summary>
        /// Used by Xor for both packing and unpacking; changing it makes every existing save file
        /// unpack to unreadable bytes.
        /// </summary>
        private const string xorKey = "tankon2akpub";

        private int _id;
        private int _gold;
        private int _silver;
		private int _currentLevel;

        private bool _visitedUpgrades;
        private bool _visitedRate;
        private bool _realMoneySpent;

        /// <summary>
        /// Slot arrays hold item names by slot position; a null or empty entry is a free slot.
        /// _openStartupUpgrades rebuilds an array whose length no longer matches the GameConstants
        /// size.
        /// </summary>
        private string[] _usedWeapons = new string[GameConstants.maxWeaponSlots];
        private string[] _usedBuildings = new string[GameConstants.maxBuildingSlots];
        /// <summary>
        /// Holds lowercased window names; starts empty, so isTutorialShown works before anything is
        /// loaded.
        /// </summary>
        private string[] _shownTutorial = new string[]{ };

        /// <summary>
        /// Stays null until the first doUpgrade; names are unique because doUpgrade reuses an
        /// existing entry before appending.
        /// </summary>
        private ProfileUpgrade[] _upgrades;
        private ProfileAchievment[] _achievments;

        /// <summary>
        /// WriteToStream writes this through the object's own save method, and afterLoad creates an
        /// empty one when it is null.
        /// </summary>
        [XmlIgnore] private ExtraUpgrade _exUpgrade;
        /// <summary>
        /// Day number computed as DateTime.Today ticks divided by ticks per day; 0 means the
        /// profile has never been visited.
        /// </summary>
        private long _lastDayVisited;
        /// <summary>
        /// Position in the daily reward streak, kept between 1 and 5 by doVisitToday.
        /// </summary>
        private int _currentDaysNumber;
        /// <summary>
        /// Written to XML by name only; _validateDifficulty replaces it with the first defined
        /// difficulty when it is null or invalid.
        /// </summary>
        private DataRef _difficulty;
        /// <summary>
        /// Written to the XML here but not read or changed by any method in this class.
        /// </summary>
        public int _winCounter;

        /// <summary>
        /// Leaves the id at 0 and every field at its default; createNew or afterLoad must run
        /// before the profile is used or saved.
        /// </summary>
        public Profile()
        {
        }

        public Profile(int id)
        {
            _id = id;
        }

        public string[] usedWeapons
        {
            get { return _usedWeapons; }
        }

        public string[] usedBuildings
        {
            get { return _usedBuildings; }
        }

        /// <summary>
        /// For id 3 this gives "profile_3.user"; the save file itself appends "x", giving
        /// "profile_3.userx".
        /// </summary>
        public static string makeFileName(int profileId)
        {
            return "profile_" + profileId + ".user";
        }

        /// <summary>
        /// Sets the starting balances, grants the startup upgrades with slot arrays reset to
        /// defaults, then runs afterLoad to fill in achievements, the extra upgrade and the
        /// difficulty.
        /// </summary>
        public void createNew()
        {
			var globals = GameData.Data.globals;

			_gold = globals.startupGold;
			_silver = globals.startupSilver;

            _openStartupUpgrades(true);

            afterLoad();
        }

        public int getCurrentLevel()
        {
            return _currentLevel;
        }

        public void setCurrentLevel(int currentLevel)
        {
            _currentLevel = currentLevel;
        }

        public int getId()
        {
            return _id;
        }

        public int getGold()
        {
            return _gold;
        }

        /// <summary>
        /// A zero delta returns early so no money-changed notification fires; any other delta
        /// updates the balance before listeners are told.
        /// </summary>
        public void changeGold(int delta)
        {
            if (delta == 0)
                return;

            _gold += delta;
            GlobalCtx.S.doOnMoneyChanged();
        }

        public int getSilver()
        {
            return _silver;
        }

        /// <summary>
        /// Same rule as changeGold: zero is ignored, anything else changes the balance and then
        /// notifies.
        /// </summary>
        public void changeSilver(int delta)
        {
            if (delta == 0)
                return;

            _silver += delta;
            GlobalCtx.S.doOnMoneyChanged();
        }

        public ExtraUpgrade getExUpgrade()
        {
            return _exUpgrade;
        }

		/// <summary>
		/// Validating first replaces a missing or invalid reference, so this returns null only when
		/// no difficulty data is defined at all.
		/// </summary>
		public DifficultyData getDifficulty()
        {
            _validateDifficulty();
			return _difficulty != null ? _difficulty.get<DifficultyData>() : null;
		}

        /// <summary>
        /// The element names and class attributes make up the on-disk format, so existing files use
        /// exactly these names. _difficulty and _exUpgrade are dereferenced without null checks, so
        /// afterLoad must have run first.
        /// </summary>
        private void WriteToStream(Stream s)
        {
            using(var sw = new StreamWriter(s, System.Text.Encoding.UTF8))
            {
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                sw.WriteLine("<Profile class=\"Core.Profile\">");
                sw.WriteLine("\t<i__id>" + _id + "</i__id>");
                sw.WriteLine("\t<i__gold>" + _gold + "</i__gold>");
                sw.WriteLine("\t<i__winCounter>" + _winCounter + "</i__winCounter>");
                sw.WriteLine("\t<i__silver>" + _silver + "</i__silver>");
                sw.WriteLine("\t<i__currentLevel>" + _currentLevel + "</i__currentLevel>");
                // bool.ToString writes "True" or "False".
                sw.WriteLine("\t<b__visitedUpgrades>" + _visitedUpgrades + "</b__visitedUpgrades>");
                sw.WriteLine("\t<b__visitedRate>" + _visitedRate + "</b__visitedRate>");
                sw.WriteLine("\t<b__realMoneySpent>" + _realMoneySpent + "</b__realMoneySpent>");
                
                sw.WriteLine("\t<ref__difficulty>" + _difficulty.getName() + "</ref__difficulty>");
                sw.WriteLine("\t<_usedWeapons class=\"[string]\">");
                foreach (var item in _usedWeapons)
                {
                    // Null slots are written as empty elements so that every slot keeps its
                    // position in the list.
                    sw.WriteLine("\t\t<s_item>" + (item ?? string.Empty) + "</s_item>");
                }
                sw.WriteLine("\t</_usedWeapons>");
                
                sw.WriteLine("\t<_usedBuildings class=\"[string]\">");
                foreach (var item in _usedBuildings)
                {
                    sw.WriteLine("\t\t<s_item>" + (item ?? string.Empty) + "</s_item>");
                }
                sw.WriteLine("\t</_usedBuildings>");
                
                sw.WriteLine("\t<_shownTutorial class=\"[string]\">");
                foreach (var item in _shownTutorial)
                {
                    sw.WriteLine("\t\t<s_item>" + (item ?? string.Empty) + "</s_item>");
                }
                sw.WriteLine("\t</_shownTutorial>");

                sw.WriteLine("\t<_exUpgrade class=\"GameData.Upgrades.ExtraUpgrade\">");
                // ExtraUpgrade writes its own child elements inside this wrapper.
                _exUpgrade.save(sw);
                sw.WriteLine("\t</_exUpgrade>");

                // A null array omits the whole element rather than writing an empty list;
                // achievements below follow the same rule.
                if (_upgrades != null)
                {
                    sw.WriteLine("\t<_upgrades class=\"[Core.ProfileUpgrade]\">");
                    foreach (var item in _upgrades)
                    {
                        sw.WriteLine("\t\t<ProfileUpgrade class=\"Core.ProfileUpgrade\">");
                        sw.WriteLine("\t\t\t<s_name>" + item.name + "</s_name>");
                        sw.WriteLine("\t\t\t<i_level>" + item.level + "</i_level>");
                        sw.WriteLine("\t\t</ProfileUpgrade>");
                    }
                    sw.WriteLine("\t</_upgrades>");
                }

                if (_achievments != null)
                {
                    sw.WriteLine("\t<_achievments class=\"[Core.ProfileAchievment]\">");
                    foreach (var item in _achievments)
                    {
                        item.save(sw);
                    }
                    sw.WriteLine("\t</_achievments>");
                }

                sw.WriteLine("\t\t<i64__lastDayVisited>" + _lastDayVisited + "</i64__lastDayVisited>");
                sw.WriteLine("\t<i__currentDaysNumber>" + _currentDaysNumber + "</i__currentDaysNumber>");

                sw.WriteLine("</Profile>");
            }
        }

        /// <summary>
        /// saveToXFile catches and logs its own errors, so the id is still passed to gpgsManager
        /// even when the local write failed, whenever a GameManager instance exists.
        /// </summary>
        public void save()
        {
            saveToXFile();
            if (GameManager.S != null)
                GameManager.S.gpgsManager.saveProfile(_id);
        }

        /// <summary>
        /// Returns null when the file is absent, 10 bytes or shorter, or when reading or unpacking
        /// throws.
        /// </summary>
        public static Stream OpenReadStream(int index)
        {
            return OpenXFileStream(index);
        }

        public static string GetProfileName(int index)
        {
            return makeFileName(index) + "x";
        }

        /// <summary>
        /// Reads the whole file into one array; files of 10 bytes or fewer are treated as absent.
        /// Any exception is logged with the index and null is returned.
        /// </summary>
        private static MemoryStream OpenXFileStream(int index)
        {
            var fname = makeFileName(index) + "x";

            try
            {
                using (var stream = ttCore.FileSystem.readFile(fname))
                {
                    if (stream != null && stream.Length > 10)
                    {
                        var arr = new byte[stream.Length];
                        stream.Read(arr, 0, arr.Length);

                        return UnpackToMemoryStream(arr);
                    }
                }
            }
            catch (Exception)
            {
                Debug.LogError("Error profile at index: " + index);
            }

            return null;
        }

        /// <summary>
        /// Reverses Pack's order: XOR comes first because it was applied last, and XOR with the
        /// same key undoes itself. Xor changes the passed buffer in place, so the caller's array is
        /// altered.
        /// </summary>
        public static MemoryStream UnpackToMemoryStream(byte[] buffer)
        {
            buffer = Xor(buffer, xorKey);
            buffer = CLZF2.Decompress(buffer);

            return new MemoryStream(buffer);
        }

        /// <summary>
        /// Writes XML into memory, compresses, then XORs. MemoryStream.ToArray still works after
        /// the StreamWriter has closed the stream. Any exception, such as from a null _difficulty,
        /// yields null.
        /// </summary>
        public byte[] Pack()
        {
            try
            {
                var ms = new MemoryStream();
                WriteToStream(ms);

                var arr = ms.ToArray();
                arr = CLZF2.Compress(arr);
                arr = Xor(arr, xorKey);

                return arr;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Pack runs before the null check on the stream. A null Pack result makes arr.Length
        /// throw, and that exception is caught below and only logged.
        /// </summary>
        private void saveToXFile()
        {
            var fname = makeFileName(_id) + "x";

            try
            {
                using (var stream = ttCore.FileSystem.writeFile(fname))
                {
                    var arr = Pack();

                    if (stream == null)
                        throw new Exception("Cannot open file for write");

                    stream.Write(arr, 0, arr.Length);
                    stream.Close();
                }

                Debug.Log("profile saved to '" + fname + "'");
            }
            catch (Exception e)
            {
                Debug.LogError("Cannot save profile to file '" + fname + "': " + e.Message);
            }
        }

        /// <summary>
        /// Cycles through the key characters: with a 12-character key, bytes 0, 12 and 24 all use
        /// key[0]. Convert.ToByte throws OverflowException for a character above 255. An empty key
        /// returns the array unchanged. The array is modified in place and the same instance is
        /// returned.
        /// </summary>
        public static byte[] Xor(byte[] array, string key)
        {
            if (key.Length == 0)
                return array;

            int x = 0;
            for (int i = 0; i < array.Length; i++)
            {
                array[i] ^= Convert.ToByte(key[x++]);
                if (x >= key.Length)
                    x = 0;
            }
            return array;
        }
        
        /// <summary>
        /// Checking first keeps duplicates out. Each new entry is stored lowercased and saves the
        /// whole profile immediately; a null name throws on ToLower.
        /// </summary>
        public void setTutorialShown(string windowName)
        {
            if (!isTutorialShown(windowName))
            {
                var arr = _shownTutorial.ToList();
                arr.Add(windowName.ToLower());

                _shownTutorial = arr.ToArray();
                save();
            }
        }

        /// <summary>
        /// Lowercasing the argument makes the match case-insensitive, because stored entries are
        /// already lowercase.
        /// </summary>
        public bool isTutorialShown(string windowName)
        {
            windowName = windowName.ToLower();
            foreach (var item in _shownTutorial)
            {
                if (item == windowName)
                    return true;
            }

            return false;
        }

        public bool isFirstVisit()
        {
            return _lastDayVisited == 0;
        }

        /// <summary>
        /// True when the last visit day is earlier than today, which includes a first visit where
        /// the stored day is 0.
        /// </summary>
        public bool isTodayNotVisited()
        {
            long today = DateTime.Today.Ticks / TimeSpan.TicksPerDay;

            return _lastDayVisited >= 0 && _lastDayVisited < today;
        }
        
        /// <summary>
        /// Example: last=100, today=101 gives days=1, so the streak goes from 3 to 4 and pays
        /// everyDay[3] in silver. Day 5 pays gold, and a sixth straight day wraps back to 1. A gap
        /// of two or more days resets the streak to 1. days &lt;= 0 (the same day, or the clock
        /// moved back) returns 0 without updating the stored day or saving. globals.everyDay needs
        /// at least five entries.
        /// </summary>
        public int doVisitToday()
        {
            long today = DateTime.Today.Ticks / TimeSpan.TicksPerDay;
			
			Debug.Log("doVisitToday: today=" + today + " last=" + _lastDayVisited);

			if (_lastDayVisited == 0)
			{
				_currentDaysNumber = 1;
				Debug.Log("Visit: First visit - set to 1 day");
			} 
			else 
			{
                var days = today - _lastDayVisited;
				Debug.Log("days=" + days);
				if (days <= 0)
					return 0;

				if (days == 1) 
				{
					_currentDaysNumber++;
					Debug.Log("Visit: next day...");
				} 
				else 
				{
					_currentDaysNumber = 1;
					Debug.Log("Visit: series interrupted - set to 1 day");
				}

				if (_currentDaysNumber > 5)
				{
					_currentDaysNumber = 1;
				}
			}

			Debug.Log("Visit: current days - " + _currentDaysNumber);
            _lastDayVisited = today;

            if (_currentDaysNumber > 0)
            {
                // The reward index is the streak minus one, so day 1 reads everyDay[0].
                var reward = GameData.Data.globals.everyDay[_currentDaysNumber - 1];
                if (_currentDaysNumber == 5)
                {
					Debug.Log("Reward added - gold!");
					changeGold(reward);
                }
                else
                {
					Debug.Log("Reward added - silver");
					changeSilver(reward);
                }

                save();
            }

			return _currentDaysNumber;
        }

        public ProfileUpgrade[] getUpgrades()
        {
            return _upgrades;
        }

        public ProfileAchievment[] getAchievments()
        {
            return _achievments;
        }

        /// <summary>
        /// Single upgrades with cost &lt;= 0 count as level 1 even when the profile has no entry
        /// for them; any other upgrade without an entry is level 0.
        /// </summary>
        public int getUpgradeLevel(UpgradeData uData)
        {
            if (uData is UpgradeSingle && ((UpgradeSingle)uData).cost <= 0)
                return 1;

            if (_upgrades == null)
                return 0;

            var name = uData.name;
            foreach (var puData in _upgrades)
            {
                if (name == puData.name)
                    return puData.level;
            }

            return 0;
        }

        /// <summary>
        /// A failed name lookup is logged and treated as level 0.
        /// </summary>
        public int getUpgradeLevel(string uName)
        {
            try
            {
                var uData = GameData.Data.get<UpgradeData>(uName, DataType.Upgrade);
                return getUpgradeLevel(uData);
            }
            catch (Exception e)
            {
                Debug.LogError("Upgrade not found: " + uName + ": " + e.Message);
            }
            
            return 0;
        }

        /// <summary>
        /// An upgrade the profile already owns can always be raised. Otherwise every entry in
        /// needOpenAll must have reached its required level; a null list means there are no
        /// prerequisites.
        /// </summary>
        public bool canUpgrade(UpgradeData uData)
        {
            var curLevel = getUpgradeLevel(uData);

            if (curLevel > 0)
                return true;

            if(uData.needOpenAll != null)
            {
                foreach(var req in uData.needOpenAll)
                {
                    var reqData = req.name.get<UpgradeData>();
                    var reqLevel = getUpgradeLevel(reqData);

                    if (reqLevel < req.level)
                        return false;
                }
                
            }

            return true;
        }

        /// <summary>
        /// Finds the entry by name or appends a new one, and Math.Max stops the level from going
        /// down: stored 3 with newLevel 2 stays 3. Achievements still receive newLevel. An opened
        /// turret or building not already equipped goes into the first empty slot of its kind and
        /// is skipped when no slot is free. Nothing is saved here.
        /// </summary>
        public void doUpgrade(string name, int newLevel)
        {
            ProfileUpgrade pUpgrade = null;
            if (_upgrades != null)
            {
                foreach (var item in _upgrades)
                {
                    if (name == item.name)
                    {
                        pUpgrade = item;
                        break;
                    }
                }
            }

            if (pUpgrade == null)
            {
                pUpgrade = new ProfileUpgrade();
                pUpgrade.name = name;

                if (_upgrades == null)
                {
                    _upgrades = new ProfileUpgrade[1];
                    _upgrades[0] = pUpgrade;
                }
                else
                {
                    // Grows the array by one for each new upgrade name.
                    Array.Resize(ref _upgrades, _upgrades.Length + 1);
                    _upgrades[_upgrades.Length - 1] = pUpgrade;
                }
            }

            pUpgrade.level = Math.Max(pUpgrade.level, newLevel);

            try
            {
                var uData = GameData.Data.get<UpgradeData>(name, DataType.Upgrade);
                onItemUpgraded(uData, newLevel);
                
                if (uData.openItem)
                {
                    var index = -1;
                    if (uData.obj.get<PlayerTurretData>() != null && !_usedWeapons.Contains(uData.obj.getName()))
                    {
                        index = Array.FindIndex(_usedWeapons, x => String.IsNullOrEmpty(x));
                        if (index >= 0)
                            setCurrentWeapon(index, uData);
                    }

                    // Weapon and building checks run independently, so one object could fill a
                    // slot of each kind.
                    if (uData.obj.get<BuildingData>() != null && !_usedBuildings.Contains(uData.obj.getName()))
                    {
                        index = Array.FindIndex(_usedBuildings, x => String.IsNullOrEmpty(x));
                        if (index >= 0)
                            setCurrentBuilding(index, uData);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Cannot find upgrade data: " + e.Message);
            }
        }

        public UpgradedData getUpgradedData(IUpgradableItem item)
        {
            return getUpgradedData(item, null, 0);
        }
        
        /// <summary>
        /// Starts from the item's base data with the extra upgrade applied, then passes level 1000
        /// to doChange for every upgrade that targets the item, whatever the profile owns. The
        /// match is a reference comparison with the item.
        /// </summary>
        public UpgradedData getMaxUpgradedData(IUpgradableItem item)
        {
            var res = item.getData(_exUpgrade);

            var uDatas = GameData.Data.get<UpgradeData>(DataType.Upgrade);
            
            foreach (var uData in uDatas)
            {
                if (uData.obj.get<NamedData>() != item)
                    continue;

                uData.doChange(1000, res);
            }

            return res;
        }

        /// <summary>
        /// Applies each stored upgrade that targets the item, in _upgrades order; lookup failures
        /// are logged and skipped. With uName set, that stored entry is skipped and the upgrade is
        /// applied at nextLevel instead, giving the stats the item would have at that level.
        /// </summary>
        public UpgradedData getUpgradedData(IUpgradableItem item, string uName, int nextLevel)
        {
            var res = item.getData(_exUpgrade);

            if (_upgrades != null)
            {
                foreach (var puData in _upgrades)
                {
                    try
                    {
                        var uData = GameData.Data.get<UpgradeData>(puData.name, DataType.Upgrade);
                        if (uData.obj.get<NamedData>() != item)
                            continue;

                        if (uName != null && puData.name == uName)
                            continue;
                        
                        uData.doChange(puData.level, res);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Cannot upgrade: " + e.Message);
                    }
                }
            }

            if (uName != null)
            {
                try
                {
                    var uData = GameData.Data.get<UpgradeData>(uName, DataType.Upgrade);
                    if (uData.obj.get<NamedData>() == item)
                        uData.doChange(nextLevel, res);
                }
                catch (Exception e)
                {
                    Debug.LogError("Cannot upgrade: " + e.Message);
                }
            }

            return res;
        }

        /// <summary>
        /// The extra upgrade is created first because saving needs it. The level is clamped to the
        /// last level index: with 10 levels, a stored 12 becomes 9.
        /// </summary>
        public void afterLoad()
        {
            if (_exUpgrade == null)
            {
                _exUpgrade = new ExtraUpgrade();
            }

			var levels = GameData.Data.levels;
			if (levels != null)
			{
				setCurrentLevel(Math.Min(getCurrentLevel(), levels.Length-1));
			}

            //restore or create achievements
            var needAchiv = new List<ProfileAchievment>();
            // Saved achievements whose restore throws are logged and dropped. Achievement data
            // without a matching entry then gets a fresh one, and the merged list replaces the
            // array.
            if (_achievments != null)
            {
                foreach (var pData in _achievments)
                {
                    try 
                    {
                        pData.restore();
                        needAchiv.Add(pData);
                    } 
                    catch(Exception e)
                    {
                        Debug.LogError("Restore achievment error (" + pData.getName() + "): " + e.Message);
                    }
                }
            }

			var allAchivs = GameData.Data.get<AchievmentData>(DataType.Achievment);
            foreach (var achData in allAchivs)
            {
                var exists = false;
                foreach (var profileAch in needAchiv)
                {
                    if(profileAch.getData().Equals(achData))
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    Debug.Log("Creating new achievment (" + achData.name + ")");

                    var nAch = new ProfileAchievment();
                    nAch.create(achData);
                    needAchiv.Add(nAch);
                }
            }
            _achievments = needAchiv.ToArray();

            // newGame=false keeps the saved slot arrays unless their length differs from the
            // constants, while the startup upgrades are still raised to at least level 1.
            _openStartupUpgrades(false);
            _validateDifficulty();
        }

		private void _validateDifficulty()
		{
			// Does nothing when no difficulty data exists, so _difficulty can stay null.
			if(_difficulty == null || !_difficulty.isValid())
			{
				var dd = GameData.Data.get<DifficultyData>(DataType.Difficulty);
				var toSet = dd.FirstOrDefault();
				if(toSet != null)
				{
					_difficulty = new DataRef(toSet, DataType.Difficulty);
				}
			}
		}

        /// <summary>
        /// Walks the difficulties in data order and moves to the one after the current one. Returns
        /// false when the current one is last, is not found, or no difficulty exists. A successful
        /// change resets the current level to 0.
        /// </summary>
        public bool nextDifficulty()
        {
            _validateDifficulty();
		    var diff = getDifficulty();
            if (diff == null)
                return false;

            var ds = GameData.Data.get<DifficultyData>(DataType.Difficulty);
            var en = ds.GetEnumerator();
            while (en.MoveNext())
            {
                if (en.Current.name == diff.name)
                {
                    if (en.MoveNext())
                    {
                        setDifficulty(en.Current);
                        return true;
                    }

                    break;
                }
            }

            return false;
        }

		/// <summary>
		/// Changing difficulty also resets progress to level 0; nothing is saved here.
		/// </summary>
		public void setDifficulty(GameData.DifficultyData difficultyData)
		{
			Debug.Log("#" + getId() + ": Difficulty set to " + difficultyData.name);
			_difficulty = new DataRef(difficultyData, DataType.Difficulty);
			_currentLevel = 0;
		}

        /// <summary>
        /// Each doUpgrade only raises levels, so running this on every load never lowers a level
        /// and makes sure these five reach at least 1. When slots are reset, a turret gets slots 0
        /// and 1 and buildings fill the rest with "base_default": four building slots give minigun
        /// turret, shield generator and two defaults. For a new game these arrays replace any slots
        /// doUpgrade just filled.
        /// </summary>
        private void _openStartupUpgrades(bool newGame)
        {
            doUpgrade("upg_minigun", 1);
            doUpgrade("upg_cannon", 1);

            doUpgrade("upg_b_minigun", 1);
            doUpgrade("upg_b_shield", 1);

            doUpgrade("upg_aoe", 1);
            
            if (newGame || _usedWeapons.Length != GameConstants.maxWeaponSlots)
            {
                _usedWeapons = new string[GameConstants.maxWeaponSlots];
                _usedWeapons[0] = "t_minigun";
                _usedWeapons[1] = "t_cannon";
            }

            if (newGame || _usedBuildings.Length != GameConstants.maxBuildingSlots)
            {
                _usedBuildings = new string[GameConstants.maxBuildingSlots];
                _usedBuildings[0] = "base_turret_minigun";
                _usedBuildings[1] = "base_shield_gen";
                for (var i = 2; i < GameConstants.maxBuildingSlots; i++)
                    _usedBuildings[i] = "base_default";
            }
        }

		//achievment events
        public void onAbilityUsed(AbilityData data)
        {
            if (_achievments == null)
                return;

            // The length is read once into i, before calling each achievement's handler.
            for (int i = _achievments.Length, j = 0; j < i; ++j)
            {
                _achievments[j].onAbilityUsed(data);
            }
        }

        public void onEnemyKilled(EnemyData data)
        {
            if (_achievments == null)
                return;

            for (int i = _achievments.Length, j = 0; j < i; ++j)
            {
                _achievments[j].onEnemyKilled(data);
            }
        }

        public void onItemUpgraded(UpgradeData data, int newLevel)
        {
            if (_achievments == null)
                return;

            foreach(var item in _achievments)
            {
                item.onItemUpgraded(data, newLevel);
            }
        }
       
        public void onMissionEnded()
        {
            if (_achievments == null)
                return;

            foreach (var item in _achievments)
            {
                item.onMissionEnded();
            }
        }

        /// <summary>
        /// Returns the first achievement, in array order, that reports it can advance, or null when
        /// none can.
        /// </summary>
        public ProfileAchievment checkAchievments()
        {
            if (_achievments != null)
            {
                foreach (var item in _achievments)
                {
                    if (item.canAdvance(this))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public bool getVisitedUpgrades() 
        {
            return _visitedUpgrades; 
        }

        public void setVisitedUpgrades() 
        {
            _visitedUpgrades = true; 
        }

        public bool getVisitedRate()
        {
            return _visitedRate;
        }

        public void setVisitedRate()
        {
            _visitedRate = true;
        }

        public bool hasSpentRealMoney()
        {
            return _realMoneySpent;
        }

        public void realMoneySpent()
        {
            _realMoneySpent = true;
        }

        /// <summary>
        /// The result lines up with the slots: empty slots, failed lookups and turrets without an
        /// opening upgrade leave null at that index.
        /// </summary>
        public UpgradeData[] getCurrentWeapons()
        {
            var res = new UpgradeData[_usedWeapons.Length];
            var uds = GameData.Data.get<UpgradeData>(DataType.Upgrade);

            for (var i = 0; i < _usedWeapons.Length; i++)
            {
                if (string.IsNullOrEmpty(_usedWeapons[i]))
                    continue;

                try
                {
					var data = GameData.Data.get<PlayerTurretData>(_usedWeapons[i], DataType.PlayerTurret);
					var uData = uds.FirstOrDefault(x => x.openItem && x.obj.getName() == data.name);
                    res[i] = uData;
                }
                catch (Exception e)
                {
                    Debug.LogError("Cannot find upgrade: " + e.Message);
                }
            }

            return res;
        }

        /// <summary>
        /// Same as getCurrentWeapons, but resolves slot names as building data.
        /// </summary>
        public UpgradeData[] getCurrentBuildings()
        {
            var res = new UpgradeData[_usedBuildings.Length];
            var uds = GameData.Data.get<UpgradeData>(DataType.Upgrade);

            for (var i = 0; i < _usedBuildings.Length; i++)
            {
                if (string.IsNullOrEmpty(_usedBuildings[i]))
                    continue;

                try
                {
					var data = GameData.Data.get<BuildingData>(_usedBuildings[i], DataType.Building);
					var uData = uds.FirstOrDefault(x => x.openItem && x.obj.getName() == data.name);
                    res[i] = uData;
                }
                catch (Exception e)
                {
                    Debug.LogError("Cannot find upgrade: " + e.Message);
                }
            }

            return res;
        }

        /// <summary>
        /// Unlocked means an upgrade that opens this item exists and the profile owns it at level 1
        /// or higher, including free single upgrades.
        /// </summary>
        public bool itemIsUnlocked(NamedData item)
        {
            var uData = getUpgradeDataFor(item);
            return uData != null && getUpgradeLevel(uData) > 0;
        }

        public UpgradeData getUpgradeDataFor(NamedData item)
        {
            var uds = GameData.Data.get<UpgradeData>(DataType.Upgrade);
            // Matches by item name and returns the first opening upgrade, or null when none
            // exists.
            return uds.FirstOrDefault(x => x.openItem && x.obj.getName() == item.name);
        }

        /// <summary>
        /// Reads _upgrades without a null check, so it relies on createNew or afterLoad having
        /// granted the startup upgrades. Only owned upgrades that open a turret are returned.
        /// </summary>
        public UpgradeData[] getAvalibleWeapons()
        {
            var res = new List<UpgradeData>();
            foreach (var puData in _upgrades)
            {
                try
                {
					var uData = GameData.Data.get<UpgradeData>(puData.name, DataType.Upgrade);
                    if (!uData.openItem)
                        continue;

                    if (uData.obj.get<PlayerTurretData>() == null)
                        continue;

                    res.Add(uData);
                }
                catch (Exception e)
                {
                    Debug.LogError("Cannot find upgrade: " + e.Message);
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// Like getAvalibleWeapons, but for buildings, and it also hides any whose minPlayerLevel
        /// is above the current level.
        /// </summary>
        public UpgradeData[] getAvalibleBuildings()
        {
            var res = new List<UpgradeData>();
            foreach (var puData in _upgrades)
            {
                try
                {
					var uData = GameData.Data.get<UpgradeData>(puData.name, DataType.Upgrade);
                    if (!uData.openItem)
                        continue;

                    if (uData.obj.get<BuildingData>() == null)
                        continue;

                    if (uData.minPlayerLevel > _currentLevel)
                        continue;

                    res.Add(uData);
                }
                catch (Exception e)
                {
                    Debug.LogError("Cannot find upgrade: " + e.Message);
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// Index -1 means the first empty slot, or the last slot when all are full: with three full
        /// slots, slot 2 is overwritten. The slot stores the object's name, not the upgrade's name.
        /// </summary>
        public void setCurrentWeapon(int index, UpgradeData uData)
        {
            if (index == -1) //find empty
            {
                index = Array.FindIndex(_usedWeapons, x => String.IsNullOrEmpty(x));
                index = index == -1 ? _usedWeapons.Length - 1 : index;
            }

            Debug.Log(uData.obj.getName() + "->" + index);
            _usedWeapons[index] = uData.obj.getName();
        }

        public void setCurrentBuilding(int index, UpgradeData uData)
        {
            if (index == -1) //find empty
            {
                index = Array.FindIndex(_usedBuildings, x => String.IsNullOrEmpty(x));
                index = index == -1 ? _usedBuildings.Length - 1 : index;
            }

            Debug.Log(uData.obj.getName() + "->" + index);
            _usedBuildings[index] = uData.obj.getName();
        }
	}
}
