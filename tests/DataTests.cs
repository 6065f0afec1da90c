/*
 * Each test sets up the profile environment through ProfileEnv, then loads a ProfileManager and
 * creates profiles over the game data. ProfileEnv also sets a profile's fields by name and prints
 * or packs its saved XML, so the rules can be driven without the game running. The data test
 * checks the content by id and by count, and looks up logic classes by name in the game's
 * assembly. Tests in the "engine" collection share static state, and xUnit runs them one after
 * another.
 */
using System;
using System.Linq;
using Core;
using GameData;
using GameData.Achievments;
using GameData.Upgrades;
using Xunit;

/// <summary>
/// The rules under the profile's jobs: the data file, upgrade requirements, the visit streak and
/// achievements whose data is gone.
/// </summary>
[Collection("engine")]
public class DataTests
{
	readonly ProfileManager _pm;

	public DataTests()
	{
		ProfileEnv.setUp();
		_pm = new ProfileManager();
		_pm.load();
	}

	[Fact]
	public void TheDataHoldsEveryNamedIdAndNamesExistingLogicClasses()
	{
		Data.get<BaseData>("base1", DataType.Base);
		Data.get<TurretShieldData>("turret_shield", DataType.Base);
		Data.get<AbilityMinesData>("ability_mines", DataType.Ability);
		Data.get<BuildingData>("base_default", DataType.Building);
		// An id that is not found under the Building type throws a plain Exception.
		Assert.Throws<Exception>(() => Data.get<BuildingData>("base2", DataType.Building));
		Assert.Equal(3, Data.levels.Length);
		Assert.All(Data.levels, l => Assert.All(l.waves.SelectMany(w => w.enemies), e => Assert.NotNull(e.enemy.get<EnemyData>())));
		Assert.Equal(5, Data.globals.everyDay.Length);
		Assert.Equal(new[] { "MainMenu", "Intermission", "Game" }, Data.globals.tutorial.Select(x => x.window));

		var game = typeof(GlobalCtx).Assembly;
		// Each building data class name, prefixed with "Game.", must name a Building subclass in
		// the game's assembly; 7 distinct ones are found.
		var buildings = Data.get<BuildingData>(DataType.Building).Select(b => game.GetType("Game." + b.GetType().Name));
		Assert.Equal(7, buildings.Distinct().Count(t => t != null && t.IsSubclassOf(typeof(Game.Building))));
		Assert.All(Data.get<AbilityData>(DataType.Ability), a => Assert.NotNull(game.GetType("Game." + a.logic)));
		var conditions = Data.get<AchievmentData>(DataType.Achievment).Select(a => a.condition.GetType()).Distinct();
		Assert.Equal(7, conditions.Count());
		Assert.All(Data.get<UpgradeData>(DataType.Upgrade), u => Assert.True(u.obj.isValid()));
	}

	[Fact]
	public void AnUpgradeNeedsEveryRequirementAtItsLevelUnlessOwned()
	{
		var p = _pm.create(0);
		var stun = Data.get<UpgradeData>("upg_stun", DataType.Upgrade);

		Assert.False(p.canUpgrade(stun));
		p.doUpgrade("upg_aoe", 2);
		Assert.True(p.canUpgrade(stun));
		p.doUpgrade("upg_stun", 1);
		// Dropping upg_aoe after upg_stun is owned does not lock stun again: an upgrade that is
		// owned skips its requirements.
		ProfileEnv.set(p, "_upgrades", p.getUpgrades().Where(x => x.name != "upg_aoe").ToArray());
		Assert.True(p.canUpgrade(stun));
	}

	[Fact]
	public void TheStreakPaysGoldOnDayFiveThenWrapsAndAGapRestartsIt()
	{
		var p = _pm.create(0);
		p.doVisitToday();
		for (var day = 2; day <= 5; day++)
		{
			ProfileEnv.set(p, "_lastDayVisited", ProfileEnv.today - 1);
			Assert.Equal(day, p.doVisitToday());
		}
		// Only day five's reward shows in the gold: startupGold plus everyDay[4].
		Assert.Equal(Data.globals.startupGold + Data.globals.everyDay[4], p.getGold());

		// A last visit set to yesterday continues the streak, so after day 5 it wraps to 1 and
		// then 2; a last visit three days back restarts it at 1.
		ProfileEnv.set(p, "_lastDayVisited", ProfileEnv.today - 1);
		Assert.Equal(1, p.doVisitToday());
		ProfileEnv.set(p, "_lastDayVisited", ProfileEnv.today - 1);
		Assert.Equal(2, p.doVisitToday());
		ProfileEnv.set(p, "_lastDayVisited", ProfileEnv.today - 3);
		Assert.Equal(1, p.doVisitToday());
	}

	[Fact]
	public void AnAchievmentWhoseDataIsGoneIsDroppedAndUnknownTagsAreSkipped()
	{
		var p = _pm.create(0);
		GlobalCtx.S.g_playerWin = true;
		p.onMissionEnded();
		// The saved XML is edited so that the ach_win record names an achievement with no data and
		// an unknown tag sits before the gold tag; unpacking must still read the gold.
		var xml = ProfileEnv.xml(p).Replace("ach_win", "ach_gone").Replace("<i__gold>", "<i__unknown>1</i__unknown><i__gold>");

		var q = ProfileManager.Unpack(ProfileEnv.pack(xml), 0);
		Assert.Equal(p.getGold(), q.getGold());
		var gone = q.getAchievments().First(x => x.getName() == "ach_gone");
		Assert.Throws<Exception>(() => gone.restore());

		// afterLoad drops the record with no data; ach_win is then present with counter 0, while
		// ach_no_damage keeps the 1 from the win.
		q.afterLoad();
		var names = q.getAchievments().Select(x => x.getName()).ToArray();
		Assert.DoesNotContain("ach_gone", names);
		Assert.Equal(0, q.getAchievments().First(x => x.getName() == "ach_win").getCounter());
		Assert.Equal(1, q.getAchievments().First(x => x.getName() == "ach_no_damage").getCounter());
	}
}
