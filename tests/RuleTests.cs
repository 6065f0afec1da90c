/*
 * Checks three small rules: the timed turret power-up in Modifiers, the clamping of the player's Z
 * position in WorldParams, and Profile.Xor. The engine is reset before each test.
 */
using System;
using Core;
using Game;
using UnityEngine;
using Xunit;

/// <summary>
/// Modifiers' timed turret power-up, WorldParams.clampPlayerZ and Profile.Xor.
/// </summary>
[Collection("engine")]
public class RuleTests
{
	public RuleTests()
	{
		Engine.reset();
	}

	[Fact]
	public void TurretPowerUpLastsItsTimeAndANewOneRestartsIt()
	{
		Modifiers m = new Modifiers();
		m.setTurretPowerUp(2f, 1.5f, 3f);
		m.update(2f);
		Assert.Equal(2f, m.damageMult);
		Assert.Equal(1.5f, m.fireRateMult);

		m.setTurretPowerUp(3f, 4f, 3f);
		// The second power-up starts a new 3 s timer. The first one had only 1 s left, so without
		// the restart it would have ended during these 2 s.
		m.update(2f);
		Assert.Equal(3f, m.damageMult);
		m.update(1f);
		// The restarted timer reaches 3 s here, and both multipliers go back to 1.
		Assert.Equal(1f, m.damageMult);
		Assert.Equal(1f, m.fireRateMult);

		// A duration of 0 does not expire, even after 100 s.
		m.setTurretPowerUp(5f, 6f, 0f);
		m.update(100f);
		Assert.Equal(5f, m.damageMult);
		Assert.Equal(6f, m.fireRateMult);
	}

	[Fact]
	public void ClampPlayerZTakesTheRangeInEitherOrder()
	{
		WorldParams w = new GameObject("world").AddComponent<WorldParams>();
		w.playerPositionFromZ = 50;
		// The range is given high to low, and clamping must still work.
		w.playerPositionToZ = -50;

		Assert.Equal(50f, w.clampPlayerZ(80));
		Assert.Equal(-50f, w.clampPlayerZ(-80));
		Assert.Equal(10f, w.clampPlayerZ(10));
	}

	[Fact]
	public void XorRepeatsTheKeyInPlaceAndUndoesItself()
	{
		byte[] data = new byte[] { 0, 0, 0, 1 };
		byte[] result = Profile.Xor(data, "ab");

		Assert.Same(data, result);
		// Each byte is XORed with the key repeated: 0^97=97, 0^98=98, 0^97=97 and 1^98=99.
		Assert.Equal(new byte[] { 97, 98, 97, 99 }, data);
		Assert.Equal(new byte[] { 0, 0, 0, 1 }, Profile.Xor(data, "ab"));
		Assert.Equal(new byte[] { 0, 0, 0, 1 }, Profile.Xor(data, ""));
	}
}
