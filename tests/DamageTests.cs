/*
 * Each test resets the engine and builds a fresh GameObject with a DamageableObject, then checks
 * what onDamage returns (the damage the target did not take, 0 when all of it was taken) together
 * with curHp. A dead object's removal is only seen after one engine frame has run with the host's
 * step.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// DamageableObject's damage rules, on a GameObject as the engine holds it.
/// </summary>
[Collection("engine")]
public class DamageTests
{
	public DamageTests()
	{
		Engine.reset();
	}

	static DamageableObject target(int hp, int armor)
	{
		DamageableObject d = new GameObject("target").AddComponent<DamageableObject>();
		d.setupHp(hp, armor);
		return d;
	}

	[Fact]
	public void ArmorIsSubtractedAndAFullyAbsorbedHitStillTakesOneHp()
	{
		DamageableObject d = target(20, 2);
		int dealt = 0;
		d.OnDamage = (o, n) => dealt += n;

		// With 2 armor, a hit of 8 costs 6 HP (20 to 14), and a hit of 2 is fully absorbed yet
		// still costs 1 (14 to 13), so OnDamage totals 6 + 1 = 7; a hit of 0 costs nothing.
		Assert.Equal(0, d.onDamage(8));
		Assert.Equal(14, d.curHp);
		Assert.Equal(0, d.onDamage(2));
		Assert.Equal(13, d.curHp);
		Assert.Equal(7, dealt);
		Assert.Equal(0, d.onDamage(0));
		Assert.Equal(13, d.curHp);
	}

	[Fact]
	public void DamageBeyondHpPenetratesAndTheDeadTargetIsDestroyed()
	{
		DamageableObject d = target(5, 2);
		GameObject go = d.gameObject;

		// 12 less 2 armor is 10: 5 of it empties the HP and the other 5 passes on; a dead target
		// passes the whole 9.
		Assert.Equal(5, d.onDamage(12));
		Assert.Equal(0, d.curHp);
		Assert.Equal(9, d.onDamage(9));
		Engine.runFrame(Host.Program.step);
		Assert.True(go == null);
	}

	[Fact]
	public void NegativeDamageTakesAllHpAndPassesNothing()
	{
		DamageableObject d = target(30, 3);

		Assert.Equal(0, d.onDamage(-1));
		Assert.Equal(0, d.curHp);
	}

	[Fact]
	public void OnCanHitVetoesTheHit()
	{
		DamageableObject d = target(10, 0);
		bool damaged = false;
		d.OnDamage = (o, n) => damaged = true;
		d.OnCanHit = o => false;

		// A vetoed hit hands back all 7 and costs nothing; once allowed, 7 with no armor takes 10
		// to 3.
		Assert.Equal(7, d.onDamage(7));
		Assert.Equal(10, d.curHp);
		Assert.False(damaged);

		d.OnCanHit = o => true;
		Assert.Equal(0, d.onDamage(7));
		Assert.Equal(3, d.curHp);
	}

	[Fact]
	public void OnLifeEndedTakesOverTheObject()
	{
		DamageableObject kept = target(4, 0);
		kept.OnLifeEnded = o => true;

		kept.onDamage(10);
		Engine.runFrame(Host.Program.step);

		Assert.True(kept.gameObject != null);
		Assert.Equal(0, kept.curHp);
	}
}
