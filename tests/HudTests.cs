/*
 * Each test writes a profile to disk with four upgrades bought, and optionally another building at
 * slot index 2. It then resets the engine, seeds Random with 5, loads the game scene additively
 * and runs a tenth of a second, and closes every window and kills all pending enemies, so the HUD
 * works on an empty field. Abilities are tapped, or dragged with finger 2 from their button to a
 * field point given by screen(). Results are read from GameWorld.S, PlayerBase.S and the profile.
 * As the asserts show, energy starts at 100 and the profile holds 10 gold.
 */
using System;
using System.Linq;
using System.Reflection;
using Core;
using Game;
using GameData;
using ttCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static FlowTests;

/// <summary>
/// The HUD's buttons in the host's game scene, tapped and dragged through UICamera, on a
/// profile with all five abilities unlocked (and, if asked, another building in slot 3).
/// </summary>
[Collection("engine")]
public class HudTests
{
	static GameWorld W { get { return GameWorld.S; } }
	static PlayerBase B { get { return PlayerBase.S; } }

	static void start(string building)
	{
		ProfileEnv.setUp();
		var pm = new ProfileManager();
		pm.load();
		var p = pm.create(0);
		foreach (var u in new[] { "upg_defence", "upg_turret", "upg_mines", "upg_stun" })
			p.doUpgrade(u, 1);
		if (building != null)
			p.usedBuildings[2] = building;
		// The profile must be saved before the engine reset, because the scene's profile is the
		// one loaded from disk.
		p.save();
		Engine.reset();
		GameManager.isGameStarted = false;
		UnityEngine.Random.InitState(5);
		Host.Scenes.register();
		SceneManager.LoadScene("game", LoadSceneMode.Additive);
		frames(0.1f);
		GameManager.S.windowManager.closeAll();
		W.levelPlayer.instantKillAll();
	}

	public HudTests()
	{
		start(null);
	}

	static void frames(float seconds)
	{
		// Frames are counted at 30 per second, rounded: 0.1 gives 3 frames and 6.1 gives 183.
		for (int i = 0; i < Math.Round(seconds * 30); i++)
			Engine.runFrame(Host.Program.step);
	}

	static Vector2 pos(string name)
	{
		var p = Host.Scenes.find(name).transform.position;
		return new Vector2(p.x, p.y);
	}

	static Vector2 screen(float x, float z)
	{
		// A world point (x, z) maps to screen pixels around the centre (640, 360) at 720/68 pixels
		// per unit, so 68 units span the 720-pixel height; screen(21, 1) is about (862.4, 370.6).
		return new Vector2(640f + x * 720f / 68f, 360f + z * 720f / 68f);
	}

	static float stun(Enemy e)
	{
		// The stun time left is a private field, so it is read by reflection.
		return (float)typeof(Enemy).GetField("_stunDuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e);
	}

	[Fact]
	public void DefenceTurretAndMinesApplyAtOnceAndSpendTheirEnergy()
	{
		string used = null;
		W.onAbilityUsed += a => used = a.name;
		tap("ability_defence");
		Assert.True(B.isInvulnerable());
		Assert.Equal("ability_defence", used);
		tap("ability_turret");
		Assert.Equal(2f, W.modifiers.damageMult);
		Assert.Equal(1.5f, W.modifiers.fireRateMult);
		tap("ability_mines");
		// Defence, turret and mines cost 40, 30 and 30, which uses up the 100 energy.
		Assert.Equal(100 - 40 - 30 - 30, B.curEnergy);
		Assert.Equal(4, W.mineGrid.Count(c => c == MineGrid.Mine));
		// Four mines are laid and eight cells stay empty; each mine that goes off frees its cell
		// (9, then 10 empty).
		Assert.Equal(8, W.mineGridEmptyCount);
		// After 6.1 seconds the defence and turret effects have run out.
		frames(6.1f);
		Assert.False(B.isInvulnerable());
		Assert.Equal(1f, W.modifiers.damageMult);

		var mine = W.mines.GetComponentInChildren<MineExplosive>();
		var scout = PlayTests.spawn("e_scout", mine.transform.position.x, mine.transform.position.z);
		frames(0.1f);
		Assert.DoesNotContain(scout, W.enemyList);
		Assert.False(mine.gameObject.activeInHierarchy);
		Assert.Equal(3, W.mineGrid.Count(c => c == MineGrid.Mine));
		Assert.Equal(9, W.mineGridEmptyCount);
		var freezing = W.mines.GetComponentInChildren<MineFreezing>();
		scout = PlayTests.spawn("e_scout", freezing.transform.position.x, freezing.transform.position.z);
		frames(0.1f);
		// The freezing mine's stun is read after 0.1 s have already run, so it sits just under 3.
		Assert.InRange(stun(scout), 2.8f, 3f);
		Assert.Equal(10, W.mineGridEmptyCount);
	}

	[Fact]
	public void AoeDraggedOntoTheFieldPausesTheGameThenHitsWithinItsRadius()
	{
		var near = new[] { PlayTests.spawn("e_scout", 20f, 0f), PlayTests.spawn("e_scout", 24f, 4f) };
		var far = PlayTests.spawn("e_scout", 20f, 20f);
		UICamera.touchDown(2, pos("ability_aoe"));
		UICamera.touchMove(2, screen(21f, 1f));
		float x = far.getX();
		// While the area ability is held over the field the game is paused, and the far scout does
		// not move during that second.
		frames(1f);
		Assert.True(GameTime.gamePaused);
		Assert.Equal(x, far.getX());
		UICamera.touchUp(2, screen(21f, 1f));
		Assert.False(GameTime.gamePaused);
		Assert.All(near, e => Assert.DoesNotContain(e, W.enemyList));
		Assert.Contains(far, W.enemyList);
		// The AoE costs 50 energy, and its crater is scaled to 12.
		Assert.Equal(50, B.curEnergy);
		Assert.Contains(W.sfx.GetComponentsInChildren<ExplosionCrater>(), c => c.transform.localScale.x == 12f);
	}

	[Fact]
	public void StunLastsItsDurationLessTheEmpResistance()
	{
		var tank = PlayTests.spawn("e_tank", 30f, 0f);
		var walker = PlayTests.spawn("e_walker", 32f, 3f);
		UICamera.touchDown(2, pos("ability_stun"));
		UICamera.touchMove(2, screen(31f, 1f));
		UICamera.touchUp(2, screen(31f, 1f));
		// The tank keeps all 4 seconds and the walker only 2; the stun costs 40 energy.
		Assert.Equal(4f, stun(tank));
		Assert.Equal(2f, stun(walker));
		Assert.Equal(60, B.curEnergy);
	}

	[Fact]
	public void AnAreaAbilityReleasedOverAWidgetIsCancelled()
	{
		var scout = PlayTests.spawn("e_scout", 20f, 0f);
		// A plain tap on an area ability does not start it.
		tap("ability_aoe");
		Assert.False(GameTime.gamePaused);
		UICamera.touchDown(2, pos("ability_aoe"));
		UICamera.touchMove(2, screen(20f, 0f));
		UICamera.touchMove(2, pos("EnergyRestore"));
		// A drag moved onto the EnergyRestore widget and released there is dropped: no pause, no
		// hit, and no energy or gold spent.
		UICamera.touchUp(2, pos("EnergyRestore"));
		Assert.False(GameTime.gamePaused);
		Assert.Contains(scout, W.enemyList);
		Assert.Equal(100, B.curEnergy);
		Assert.Equal(10, GameManager.currentProfile.getGold());
	}

	[Fact]
	public void TooLittleEnergyRefusesAndExactlyEnoughApplies()
	{
		// Spending 70 leaves 30: too little for defence (40), exactly enough for the turret (30),
		// and nothing left for the AoE drag to start.
		B.spentEnergy(70);
		tap("ability_defence");
		Assert.False(B.isInvulnerable());
		tap("ability_turret");
		Assert.Equal(2f, W.modifiers.damageMult);
		Assert.Equal(0, B.curEnergy);
		UICamera.touchDown(2, pos("ability_aoe"));
		Assert.False(GameTime.gamePaused);
	}

	[Fact]
	public void EnergyRestorePaysGoldAndIsRefusedAtFullEnergyOrWithoutGold()
	{
		// At full energy the restore is refused and the 10 gold are kept.
		tap("EnergyRestore");
		Assert.Equal(10, GameManager.currentProfile.getGold());
		B.spentEnergy(80);
		// From 20 energy the two taps reach 100 and spend all 10 gold; with no gold left, the
		// third tap is refused at 40.
		tap("EnergyRestore");
		tap("EnergyRestore");
		Assert.Equal(100, B.curEnergy);
		Assert.Equal(0, GameManager.currentProfile.getGold());
		B.spentEnergy(60);
		tap("EnergyRestore");
		Assert.Equal(40, B.curEnergy);
	}

	[Fact]
	public void TheWeaponSwitchFiresTheOtherTurret()
	{
		tap("WeaponSwitch");
		UICamera.touchDown(1, new Vector2(200f, 360f));
		// After the switch, a held finger 1 on the left fires only the cannon.
		frames(1f);
		var names = W.bullets.GetComponentsInChildren<BulletBase>().Select(b => b.name).Distinct();
		Assert.Equal(new[] { "cannon(Clone)" }, names);
	}

	[Fact]
	public void TheEnergyGeneratorRaisesAndRestoresTheEnergy()
	{
		start("base_energy_gen");
		// The generator raises the maximum to 120, and 5.1 seconds bring 50 energy back, from 70
		// to 75.
		Assert.Equal(120, B.maxEnergy);
		B.spentEnergy(50);
		frames(5.1f);
		Assert.Equal(75, B.curEnergy);
	}

	[Fact]
	public void TheCooldownIsShortenedByTheSpeedUpBuilding()
	{
		start("base_speedup");
		tap("ability_defence");
		// The tap at 16.9 s is refused (energy stays 60) and the one 0.2 s later is accepted (60 −
		// 40 = 20), so the shortened cooldown ends between them.
		frames(16.9f);
		tap("ability_defence");
		Assert.Equal(60, B.curEnergy);
		frames(0.2f);
		tap("ability_defence");
		Assert.Equal(20, B.curEnergy);
	}
}
