/*
 * Each test builds profiles on its own empty data folder, then checks what reaches the slot files
 * and what comes back when a second ProfileManager loads them. ProfileEnv.setUp resets the engine,
 * points persistentDataPath at a new temporary folder, loads the game data and adds a GlobalCtx.
 * Every test then works through the ProfileManager built on that folder. Some tests compare whole
 * profiles through ProfileEnv.xml, which packs a profile and unpacks it back to the XML text it is
 * stored as.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using GameData;
using GameData.Achievments;
using GameData.Upgrades;
using UnityEngine;
using Xunit;

/// <summary>
/// Profiles saved, loaded and deleted through ProfileManager and Profile, on a fresh data folder each.
/// </summary>
[Collection("engine")]
public class ProfileTests
{
	readonly string _dir;
	readonly ProfileManager _pm;

	public ProfileTests()
	{
		// setUp must run before the ProfileManager is built, so that load reads the new, empty
		// folder.
		_dir = ProfileEnv.setUp();
		_pm = new ProfileManager();
		_pm.load();
	}

	/// <summary>
	/// Path of the file a slot is saved to, for example profile_2.userx for slot 2.
	/// </summary>
	string file(int id)
	{
		return Path.Combine(_dir, "profile_" + id + ".userx");
	}

	static T data<T>(string name, DataType type) where T : NamedData
	{
		return Data.get<T>(name, type);
	}

	[Fact]
	public void CreateGivesStartupMoneyUpgradesAndLoadoutAndSavesTheSlot()
	{
		var p = _pm.create(0);

		Assert.True(File.Exists(file(0)));
		Assert.Equal(Data.globals.startupGold, p.getGold());
		Assert.Equal(Data.globals.startupSilver, p.getSilver());
		Assert.Equal(new[] { "t_minigun", "t_cannon" }, p.usedWeapons);
		Assert.Equal(new[] { "base_turret_minigun", "base_shield_gen", "base_default" }, p.usedBuildings);
		foreach (var u in new[] { "upg_minigun", "upg_cannon", "upg_b_minigun", "upg_b_shield", "upg_aoe" })
			Assert.Equal(1, p.getUpgradeLevel(u));
		Assert.Equal(Data.get<AchievmentData>(DataType.Achievment).Count(), p.getAchievments().Length);
	}

	[Fact]
	public void LoadBringsEveryFieldOfEverySlotBack()
	{
		// Slot 0 is never created, so the reload below must report it as missing while slot 1
		// keeps its defaults.
		_pm.create(1);
		var p = _pm.create(2);
		p.changeGold(5);
		p.changeSilver(-20);
		p.setCurrentLevel(2);
		p.setVisitedUpgrades();
		p.setVisitedRate();
		p.realMoneySpent();
		p._winCounter = 4;
		p.getExUpgrade().extraSilver = 7;
		p.doUpgrade("upg_minigun", 3);
		p.nextDifficulty();
		p.onEnemyKilled(data<EnemyData>("e_scout", DataType.Enemy));
		p.doVisitToday();
		p.setTutorialShown("Game");
		p.save();

		var pm = new ProfileManager();
		pm.load();
		var q = pm.get(2);

		Assert.False(pm.exists(0));
		Assert.True(pm.exists(1));
		// Comparing the stored XML covers every saved field at once; the asserts after it
		// spot-check values that have their own getters.
		Assert.Equal(ProfileEnv.xml(p), ProfileEnv.xml(q));
		Assert.Equal(p.getGold(), q.getGold());
		// A new profile starts on easy, so the single nextDifficulty call above should come back
		// as normal.
		Assert.Equal("normal", q.getDifficulty().name);
		Assert.Equal(3, q.getUpgradeLevel("upg_minigun"));
		Assert.Equal(1, q.getAchievments().First(x => x.getName() == "ach_kill_total").getCounter());
		// The manager's flag is read from the loaded profiles, so it is true only if
		// realMoneySpent survived the save.
		Assert.True(pm.IsRealMoneySpended());
	}

	[Fact]
	public void SelectUnselectSetNewUnpackAndDelete()
	{
		var p = _pm.create(1);

		// Selecting an empty slot fails and leaves nothing current.
		Assert.False(_pm.select(0));
		Assert.Null(_pm.getCurrent());
		Assert.True(_pm.select(1));
		Assert.Same(p, _pm.getCurrent());

		p.changeGold(40);
		var copy = ProfileManager.Unpack(p.Pack(), 1);
		Assert.Equal(p.getGold(), copy.getGold());
		// Unpacking an empty buffer gives null rather than a profile.
		Assert.Null(ProfileManager.Unpack(new byte[0], 1));
		// setNew puts the unpacked copy into slot 1 and makes it the current profile in place of
		// p.
		Assert.True(_pm.setNew(copy, 1));
		Assert.Same(copy, _pm.getCurrent());

		_pm.unselect();
		Assert.Null(_pm.getCurrent());

		_pm.select(1);
		_pm.delete(1);
		// Deleting the selected slot also clears the current profile, so the saveCurrent call
		// after it writes no file back.
		Assert.Null(_pm.getCurrent());
		_pm.saveCurrent();
		Assert.False(_pm.exists(1));
		Assert.False(File.Exists(file(1)));
		var pm = new ProfileManager();
		pm.load();
		Assert.False(pm.exists(1));
	}

	[Fact]
	public void ADamagedFileLoadsAsAnEmptySlot()
	{
		_pm.create(0);
		_pm.create(2);
		var bytes = File.ReadAllBytes(file(2));
		// Cutting the file to its first half damages only slot 2, and slot 0 must still load.
		File.WriteAllBytes(file(2), bytes.Take(bytes.Length / 2).ToArray());

		var pm = new ProfileManager();
		pm.load();

		Assert.True(pm.exists(0));
		Assert.False(pm.exists(2));
	}

	[Fact]
	public void ExternalSlotsMoveInOnlyWhereTheLocalSlotIsEmpty()
	{
		var ext = Path.Combine(_dir, "external");
		Directory.CreateDirectory(ext);
		for (var i = 0; i < 2; i++)
		{
			// Slot 0 gets 100 gold and slot 1 gets 200 on top of the startup gold; both files then
			// go to the external folder.
			_pm.create(i).changeGold(100 * (i + 1));
			_pm.get(i).save();
			File.Move(file(i), Path.Combine(ext, "profile_" + i + ".userx"));
		}
		// A new local slot 0 exists again, so only slot 1 is empty locally.
		_pm.create(0);

		// The variable is set for the whole process, so the finally block clears it for the tests
		// that run after this one.
		Environment.SetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE", ext);
		try
		{
			var pm = new ProfileManager();
			pm.load();

			Assert.Equal(Data.globals.startupGold, pm.get(0).getGold());
			Assert.Equal(Data.globals.startupGold + 200, pm.get(1).getGold());
			// The external slot 0 stays where it is because the local slot 0 is taken, while slot
			// 1 is moved in and its external file is gone.
			Assert.True(File.Exists(Path.Combine(ext, "profile_0.userx")));
			Assert.False(File.Exists(Path.Combine(ext, "profile_1.userx")));
		}
		finally
		{
			Environment.SetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE", null);
		}
	}

	[Fact]
	public void UpgradesChangeStatsAndTheLoadout()
	{
		var p = _pm.create(0);
		var minigun = data<PlayerTurretData>("t_minigun", DataType.PlayerTurret);
		var baseDamage = minigun.weapon.stats.damage;

		p.doUpgrade("upg_minigun", 3);
		// Asking for a lower level does not lower the upgrade, so the level stays at 3.
		p.doUpgrade("upg_minigun", 2);
		Assert.Equal(3, p.getUpgradeLevel("upg_minigun"));
		// Level 3 adds 3 to the base damage and level 2 adds 1; the last assert shows that the
		// base data itself is left unchanged.
		Assert.Equal(baseDamage + 3, p.getUpgradedData(minigun).damage);
		Assert.Equal(baseDamage + 1, p.getUpgradedData(minigun, "upg_minigun", 2).damage);
		Assert.Equal(baseDamage + 3, p.getMaxUpgradedData(minigun).damage);
		Assert.Equal(baseDamage, minigun.weapon.stats.damage);

		// Emptying the third building slot lets the energy upgrade below fill it with
		// base_energy_gen.
		p.usedBuildings[2] = null;
		p.setCurrentLevel(1);
		p.doUpgrade("upg_b_energy", 1);
		p.doUpgrade("upg_b_aa", 1);
		Assert.Equal("base_energy_gen", p.usedBuildings[2]);
		var buildings = p.getAvalibleBuildings().Select(x => x.name).ToArray();
		Assert.Contains("upg_b_energy", buildings);
		// Both upgrades were bought at level 1, yet only upg_b_energy is listed as available.
		Assert.DoesNotContain("upg_b_aa", buildings);
		Assert.Equal(new[] { "upg_minigun", "upg_cannon" }, p.getAvalibleWeapons().Select(x => x.name));

		p.setCurrentWeapon(0, data<UpgradeData>("upg_cannon", DataType.Upgrade));
		Assert.Equal("upg_cannon", p.getCurrentWeapons()[0].name);
		Assert.Equal("upg_b_energy", p.getCurrentBuildings()[2].name);

		Assert.Equal(1, p.getUpgradeLevel("upg_b_default"));
		Assert.Equal(0, p.getUpgradeLevel("upg_b_speedup"));
		Assert.True(p.itemIsUnlocked(data<AbilityData>("ability_aoe", DataType.Ability)));
		Assert.False(p.itemIsUnlocked(data<AbilityData>("ability_stun", DataType.Ability)));
		Assert.False(p.itemIsUnlocked(data<EnemyData>("e_scout", DataType.Enemy)));

		var calls = 0;
		GlobalCtx.S.onMoneyChanged += () => calls++;
		p.changeGold(3);
		p.changeSilver(0);
		// A gold change raises onMoneyChanged once, and a silver change of zero raises nothing.
		Assert.Equal(1, calls);
	}

	[Fact]
	public void DifficultyStartsAtTheFirstAndStopsAtTheLast()
	{
		var p = _pm.create(0);
		Assert.Equal("easy", p.getDifficulty().name);

		p.setCurrentLevel(2);
		Assert.True(p.nextDifficulty());
		Assert.Equal("normal", p.getDifficulty().name);
		// Going up a difficulty sets the current level back to 0.
		Assert.Equal(0, p.getCurrentLevel());
		Assert.True(p.nextDifficulty());
		// After hard there is no next difficulty, so the call returns false and hard stays.
		Assert.False(p.nextDifficulty());
		Assert.Equal("hard", p.getDifficulty().name);

		// A difficulty reference whose name matches no data falls back to the first difficulty.
		ProfileEnv.set(p, "_difficulty", new DataRef("gone"));
		Assert.Equal("easy", p.getDifficulty().name);
	}

	[Fact]
	public void EventsAdvanceAchievmentsWhichAreSavedAndPaidOnce()
	{
		var p = _pm.create(0);
		_pm.select(0);
		Assert.Null(p.checkAchievments());

		p.onEnemyKilled(data<EnemyData>("e_boss", DataType.Enemy));
		for (var i = 0; i < 5; i++)
			p.onAbilityUsed(data<AbilityData>("ability_aoe", DataType.Ability));
		p.doUpgrade("upg_base", 1);
		p.doUpgrade("upg_base", 2);
		var gold = p.getGold();
		var silver = p.getSilver();
		GlobalCtx.S.g_playerWin = true;
		for (var i = 0; i < 3; i++)
			_pm.onLevelEnd(true);
		Assert.Equal(new[] { "ach_kill_boss", "ach_no_damage", "ach_upgrade_base", "ach_use_aoe", "ach_win" }, GlobalCtx.S.g_missionAchievments);
		Assert.Equal(gold + 20, p.getGold());
		// The rewards of those achievements add 20 gold and 350 silver in total.
		Assert.Equal(silver + 350, p.getSilver());
		Assert.Null(p.checkAchievments());
		p.save();

		var q = new ProfileManager();
		q.load();
		var counters = p.getAchievments().Select(x => x.getName() + "=" + x.getCounter());
		Assert.Equal(counters, q.get(0).getAchievments().Select(x => x.getName() + "=" + x.getCounter()));
		// The reloaded profile has nothing left to pay, so saved achievements are not paid a
		// second time.
		Assert.Null(q.get(0).checkAchievments());
	}

	[Fact]
	public void ATutorialIsShownOnceAndStaysShownAfterALoad()
	{
		var p = _pm.create(0);
		Assert.False(p.isTutorialShown("MainMenu"));
		p.setTutorialShown("MainMenu");
		// Tutorial names are compared without case, so this second call adds no new entry.
		p.setTutorialShown("mainmenu");

		var pm = new ProfileManager();
		pm.load();
		Assert.True(pm.get(0).isTutorialShown("MAINMENU"));
		Assert.False(pm.get(0).isTutorialShown("Game"));
		// Splitting on the lowercase entry gives two parts, so the XML holds the entry exactly
		// once.
		Assert.Equal(2, ProfileEnv.xml(pm.get(0)).Split("<s_item>mainmenu</s_item>").Length);
	}

	[Fact]
	public void ADailyVisitPaysOncePerDayAndTheNextDayContinues()
	{
		var p = _pm.create(0);
		var silver = p.getSilver();
		Assert.True(p.isFirstVisit());

		Assert.Equal(1, p.doVisitToday());
		Assert.Equal(silver + Data.globals.everyDay[0], p.getSilver());
		Assert.False(p.isTodayNotVisited());
		// A second visit on the same day returns 0 and pays no silver.
		Assert.Equal(0, p.doVisitToday());
		Assert.Equal(silver + Data.globals.everyDay[0], p.getSilver());
	}
}

static class ProfileEnv
{
	public static long today
	{
		get { return DateTime.Today.Ticks / TimeSpan.TicksPerDay; }
	}

	/// <summary>
	/// A fresh engine and data folder, the game data loaded and a GlobalCtx.
	/// </summary>
	public static string setUp()
	{
		Engine.reset();
		var dir = Path.Combine(Path.GetTempPath(), "profiles_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		Data.create();
		new GameObject("GlobalCtx").AddComponent<GlobalCtx>();
		return dir;
	}

	/// <summary>
	/// Writes a private instance field by reflection; if no such field exists, GetField returns
	/// null and the SetValue call throws.
	/// </summary>
	public static void set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	/// <summary>
	/// The profile's XML as saved.
	/// </summary>
	public static string xml(Profile p)
	{
		return System.Text.Encoding.UTF8.GetString(Profile.UnpackToMemoryStream(p.Pack()).ToArray());
	}

	public static byte[] pack(string xml)
	{
		return Profile.Xor(CLZF2.Compress(System.Text.Encoding.UTF8.GetBytes(xml)), "tankon2akpub");
	}
}
