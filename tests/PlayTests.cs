/*
 * Each test resets the engine, points persistent data at a fresh temporary path, seeds Random with
 * 4 and loads the game scene additively with isGameStarted false, then runs a tenth of a second so
 * that level 1 has begun. frames(seconds) runs seconds × 30 engine frames. spawn() takes an enemy
 * from GameWorld's pool, puts it under the enemies object and starts it at (x, 0, z); shoot()
 * launches a pooled enemy shell. Touches go through UICamera, and the Owner class drives the AI
 * controllers alone, with no scene.
 */
using System;
using System.IO;
using System.Linq;
using AI;
using GameData;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Level 1 played in the host's game scene, started directly (GameWorld's test run).
/// </summary>
[Collection("engine")]
public class PlayTests
{
	public PlayTests()
	{
		Engine.reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "play_" + Guid.NewGuid().ToString("N"));
		GameManager.isGameStarted = false;
		UnityEngine.Random.InitState(4);
		Host.Scenes.register();
		SceneManager.LoadScene("game", LoadSceneMode.Additive);
		frames(0.1f);
	}

	static void frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 30); i++)
			Engine.runFrame(Host.Program.step);
	}

	static GameWorld W { get { return GameWorld.S; } }

	/// <summary>No enemy will come: the field is left to the test.</summary>
	static void quiet()
	{
		W.levelPlayer.instantKillAll();
	}

	internal static Enemy spawn(string name, float x, float z)
	{
		var d = Data.get<EnemyData>(name, DataType.Enemy);
		var go = W.pool.lockObj("enemy/" + d.view);
		W.enemies.addChildResetPRS(go);
		var e = go.GetComponent<Enemy>();
		e.beginAction(new Vector3(x, 0f, z), d);
		return e;
	}

	static void shoot(Vector3 from, int damage)
	{
		// The shell flies along −x at speed 30 with the given physical damage.
		W.pool.lockObj("bullet/enemy_shell").GetComponent<BulletBase>().launch(from, Vector3.left, 30f, damage, DamageType.Physical, false, null, 1f);
	}

	[Fact]
	public void WavesSpawnAtSpawnXAndTheLastKillWinsWithRewards()
	{
		GameManager.S.windowManager.closeAll();
		PlayerBase.S.setInvulnerable(1000f);
		Assert.Equal(6, GlobalCtx.S.g_enemyMaxCount);
		// 2.1 seconds bring in the first scout near x 55; five of the level's six enemies remain
		// to come.
		frames(2.1f);
		var first = Assert.Single(W.enemyList);
		Assert.Equal("e_scout", first.data.name);
		Assert.InRange(first.getX(), 54.5f, 55f);
		Assert.Equal(5, W.levelPlayer.getEnemiesLeft());

		// After 16 more seconds every enemy has spawned, so alive plus killed makes six.
		frames(16f);
		Assert.Equal(0, W.levelPlayer.getEnemiesLeft());
		Assert.Equal(6, GlobalCtx.S.g_enemyCount + GlobalCtx.S.g_killCount);
		bool? won = null;
		W.onLevelEnded += w => won = w;
		foreach (var e in W.enemyList.ToArray())
			e.damageable.onDamage(-1);
		frames(0.1f);
		// The last kill does not end the level at once; the final explosion plays first.
		Assert.Null(won);
		Assert.Contains(W.sfx.GetComponentsInChildren<Explode>(), x => x.name == "final_explosion(Clone)");
		// Back while the explosions play: the level is decided, it is not abandoned.
		Input.pressKey(KeyCode.Escape);
		frames(0.1f);
		Assert.Null(won);
		frames(4f);
		Assert.True(won);
		Assert.True(GlobalCtx.S.g_playerWin);
		Assert.Equal(6, GlobalCtx.S.g_killCount);
		Assert.Equal(6, GameManager.currentProfile.getAchievments().First(a => a.getName() == "ach_kill_total").getCounter());
		Assert.Equal(5 * 2 + 5, GlobalCtx.S.g_silverBonusAdd);
		Assert.Equal(1 + 1, GlobalCtx.S.g_goldBonus);
		Assert.Equal(100 + 50, GlobalCtx.S.g_silverBonus);
	}

	[Fact]
	public void EnemiesStopInTheMovingAreaAndShootTheBaseWhoseHpTheBuildingsShare()
	{
		var b = PlayerBase.S;
		Assert.Equal(250, b.maxHP);
		// The base's HP is the sum of its buildings' HP: 250.
		Assert.Equal(b.maxHP, b.aliveBuildings.Sum(x => x.damageable.maxHp));
		frames(30f);
		var tank = W.enemyList.First(e => e.data.name == "e_tank");
		// Within 30 seconds the tank has stopped inside enemyMovingArea and shot the base, and all
		// HP lost is counted in g_baseTotalDamage.
		Assert.False(tank.isMoving());
		Assert.InRange(tank.getX(), W.enemyMovingArea.min.x, W.enemyMovingArea.max.x);
		Assert.True(b.curHP < b.maxHP);
		Assert.Equal(b.maxHP - b.curHP, GlobalCtx.S.g_baseTotalDamage);
	}

	[Fact]
	public void OneTouchMovesThePlayersTurretAndFiresUntilLifted()
	{
		GameManager.S.windowManager.closeAll();
		quiet();
		// Finger 1 at (200, 480) is on the left, so the turret moves to z = (480 − 360) × 68 / 720
		// ≈ 11.3 and fires while held.
		UICamera.touchDown(1, new Vector2(200f, 480f));
		frames(0.5f);
		Assert.Equal(new[] { 1 }, W.touches);
		Assert.InRange(W.playerControl.transform.position.z, 11f, 12f);
		int flying = W.bullets.GetComponentsInChildren<BulletBase>().Length;
		Assert.True(flying > 2);
		UICamera.touchUp(1, new Vector2(200f, 480f));
		// Two seconds after the lift, no bullet is left flying.
		frames(2f);
		Assert.Empty(W.touches);
		Assert.Empty(W.bullets.GetComponentsInChildren<BulletBase>());
	}

	[Fact]
	public void EnemyBulletsHitTheShieldAndTheBuildingsAndTheBaseRegenerates()
	{
		quiet();
		var shield = W.playerControl.GetComponentInChildren<TurretShield>();
		float full = shield.transform.localScale.z;
		Assert.Equal(6f + 0.5f, full); // the shield generator's size
		// A 30-damage shell from 10 units along +x shrinks the shield, and 3 seconds restore its
		// full size.
		shoot(shield.transform.position + new Vector3(10f, 0f, 0f), 30);
		frames(0.5f);
		Assert.True(shield.transform.localScale.z < full);
		frames(3f);
		Assert.Equal(full, shield.transform.localScale.z);

		var building = PlayerBase.S.aliveBuildings[1];
		shoot(building.transform.position + new Vector3(20f, 0f, 0f), 20);
		frames(1f);
		Assert.Equal(building.damageable.maxHp - 20, building.damageable.curHp);
		// 20 damage to one building takes the base from 250 to 230; 10.5 seconds regenerate 5 of
		// it, which goes back to that building.
		Assert.Equal(230, PlayerBase.S.curHP);
		frames(10.5f);
		Assert.Equal(235, PlayerBase.S.curHP);
		Assert.Equal(building.damageable.maxHp - 15, building.damageable.curHp);

		// The HP generator's bonus goes with it, and the buildings keep their damage.
		PlayerBase.S.aliveBuildings.Single(x => x.transform.parent.name == "base_default").damageable.onDamage(-1);
		// Losing base_default takes the maximum from 250 to 200, while the damaged building stays
		// 15 down.
		Assert.Equal(200, PlayerBase.S.maxHP);
		Assert.Equal(building.damageable.maxHp - 15, building.damageable.curHp);
	}

	[Fact]
	public void InvulnerableBuildingsTakeNoHitADeadCoreIsRevivedAndTheBasesDeathIsALoss()
	{
		quiet();
		var b = PlayerBase.S;
		var core = b.aliveBuildings[0];
		b.setInvulnerable(1f);
		// While invulnerable, a killing hit on the core changes nothing, and the base keeps 250.
		core.damageable.onDamage(-1);
		Assert.Equal(250, b.curHP);
		frames(1.1f);
		// Once the 1 s has run out the core dies and is hidden; 11.1 s later it is back with 5 HP.
		core.damageable.onDamage(-1);
		Assert.False(core.gameObject.activeInHierarchy);
		frames(11.1f);
		Assert.True(core.gameObject.activeInHierarchy);
		Assert.Equal(5, core.damageable.curHp);
		bool? won = null;
		W.onLevelEnded += w => won = w;
		foreach (var x in b.aliveBuildings.ToArray())
			x.damageable.onDamage(-1);
		// won is already false when the last building dies, with no frame run.
		Assert.False(won);
	}

	[Fact]
	public void WithTwoTouchesTheLeftMovesTheRightAimsAndFiresAndAHiddenTurretReloads()
	{
		GameManager.S.windowManager.closeAll();
		quiet();
		UICamera.touchDown(1, new Vector2(200f, 480f));
		// Finger 2 at (1000, 200) on the right aims the child turret, leaning its right vector
		// towards −z.
		UICamera.touchDown(2, new Vector2(1000f, 200f));
		frames(0.5f);
		Assert.InRange(W.playerControl.transform.position.z, 11f, 12f);
		Assert.InRange(W.playerControl.GetComponentInChildren<ChildTurret>().transform.right.z, -0.35f, -0.32f); // 19.7 degrees
		Assert.NotEmpty(W.bullets.GetComponentsInChildren<BulletBase>());
		UICamera.touchUp(1, new Vector2(200f, 480f));
		UICamera.touchUp(2, new Vector2(1000f, 200f));

		Game.Weapon hidden = null;
		W.onWeaponSwitch += (prev, cur) => hidden = prev;
		// Toggling back hands over the weapon that fired in the 3 frames between as prev; it
		// cannot shoot until 1.5 s of reloading while hidden.
		W.toggleWeapon();
		UICamera.touchDown(1, new Vector2(200f, 360f));
		frames(0.1f);
		UICamera.touchUp(1, new Vector2(200f, 360f));
		W.toggleWeapon();
		Assert.False(hidden.canShoot());
		frames(1.5f);
		Assert.True(hidden.canShoot());
	}

	[Fact]
	public void ASlowDividesTheSpeedButNotABossAndAKilledEnemyIsReused()
	{
		quiet();
		var walker = spawn("e_walker", 55f, 0f);
		frames(1.5f);
		float x = walker.getX();
		frames(0.5f);
		float full = x - walker.getX();
		// applySlow(5, 2) halves the walker's speed: the half-second distance is half the unslowed
		// one, to two decimals.
		Assert.True(walker.applySlow(5f, 2f));
		x = walker.getX();
		frames(0.5f);
		Assert.Equal(full / 2f, x - walker.getX(), 2);
		// A boss refuses the slow.
		Assert.False(spawn("e_boss", 55f, 10f).applySlow(5f, 2f));
		walker.damageable.onDamage(-1);
		// The killed walker went back to the pool and is the object taken for the next spawn.
		Assert.Same(walker, spawn("e_walker", 55f, 0f));

		// A weapon with no refPoint has no turret to give back.
		Data.get<EnemyData>("e_tank", DataType.Enemy).weapons[0].refPoint = "";
		var tank = spawn("e_tank", 55f, 10f);
		tank.damageable.onDamage(-1);
		// The dead tank is still deactivated.
		Assert.False(tank.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TurretBuildingsFireAtTheNearestEnemyInRangeAndResistancesCutTheirDamageType()
	{
		quiet();
		var near = spawn("e_scout", -20f, 20f);
		var far = spawn("e_scout", -16f, 10f);
		// Within one second the turret buildings hit the scout at (−20, 20) and leave the one at
		// (−16, 10) whole.
		frames(1f);
		Assert.True(near.damageable.curHp < near.damageable.maxHp);
		Assert.Equal(far.damageable.maxHp, far.damageable.curHp);

		var walker = spawn("e_walker", 30f, 0f);
		int hp = walker.damageable.curHp;
		walker.damageable.onDamage(20, DamageType.EMP);
		int empLoss = hp - walker.damageable.curHp;
		hp = walker.damageable.curHp;
		walker.damageable.onDamage(20, DamageType.Physical);
		// The same 20 damage costs 10 HP more as Physical than as EMP.
		Assert.Equal(10, hp - walker.damageable.curHp - empLoss);
	}

	[Fact]
	public void BulletCacheFollowsTheFireRateAndIsCappedAtSixty()
	{
		Func<int> pooled = () => W.pool.Root.GetComponentsInChildren<BulletBase>(true).Length;
		int before = pooled();
		// cacheBullet("b_aa", 20, 120) adds 13 pooled bullets, and the following cannon cache
		// stops the pool at 60.
		W.cacheBullet("b_aa", 20f, 120);
		Assert.Equal(before + 13, pooled());
		W.cacheBullet("cannon", 100);
		Assert.Equal(60, pooled());
	}

	[Fact]
	public void ATestRunsMenuIsTheBootScenesAndPlaysTheNextLevel()
	{
		W.instantLose();
		frames(0.1f);
		// From the test run, the menu is the boot scene's: GameWorld is gone and Slot0 starts the
		// next level.
		GameManager.S.switchState(GameManager.State.MainMenu);
		frames(0.1f);
		Assert.Null(W);
		Assert.Equal(GameManager.State.MainMenu, GameManager.S.currentStateId);
		FlowTests.tap("Slot0");
		frames(0.1f);
		Assert.Equal(GameManager.State.Game, GameManager.S.currentStateId);
		W.instantLose();
		frames(0.1f);
		Assert.Equal(GameManager.State.Intermission, GameManager.S.currentStateId);
		Assert.NotNull(Host.Scenes.find("Continue"));
	}

	/// <summary>
	/// Owner records what the AI does: counts of begun, tried and ended shots, the last speed and
	/// target, and a settable x and canShoot.
	/// </summary>
	class Owner : IAIObject
	{
		public float x = 50f, speed;
		public bool can;
		public int begins, ends, shots;
		public Vector3 target;
		public void beginShoot() { begins++; }
		public bool tryShoot() { shots++; return true; }
		public void endShoot() { ends++; }
		public bool canShoot() { return can; }
		public bool isTargeting() { return false; }
		public void targetToPos(Vector3 t, bool instant) { target = t; }
		public void setSpeed(float k, bool instant) { speed = k; }
		public float getX() { return x; }
	}

	[Fact]
	public void BasicMovesInThenWaitsShootsAtTheBaseLineAndRusherGoesOn()
	{
		var o = new Owner();
		var c = AIController.create("Basic");
		c.bind(o);
		// At x 50 the Basic AI drives at full speed, and once x is −1 it stops.
		c.control(0.1f);
		Assert.Equal(1f, o.speed);
		Assert.False(c.canMoveToBase);
		o.x = -1f;
		c.control(0.1f);
		Assert.Equal(0f, o.speed);
		// While canShoot is false, no shot begins however long the AI waits.
		c.control(0.95f);
		c.control(0.1f);
		Assert.Equal(0, o.begins);
		o.can = true;
		// Once canShoot is true the next step begins shooting; a second later it aims at
		// targetBaseX and shoots once, and after another second it ends.
		c.control(0.1f);
		Assert.Equal(1, o.begins);
		c.control(1f);
		Assert.Equal(W.targetBaseX, o.target.x);
		Assert.Equal(1, o.shots);
		c.control(1f);
		Assert.Equal(1, o.ends);

		var r = AIController.create("Rusher");
		r.bind(o);
		// Binding alone sets a Rusher's speed to 1, and it can move to the base.
		Assert.True(r.canMoveToBase);
		Assert.Equal(1f, o.speed);
		// An unknown controller name throws ArgumentException.
		Assert.Throws<ArgumentException>(() => AIController.create("Flyer"));
	}
}
