/*
 * Turret power-up ability: plays its sound and boosts turret damage and fire rate by the data's
 * multipliers for the upgraded duration.
 */
using UnityEngine;
using ttCore;
using GameData;

namespace Game
{
	class Ability_Turret : Game.IAbility, Game.IAbilityApplier
	{
		public void	apply (AbilityData data, GameData.Upgrades.UpgradedData p)
		{
			var d = (AbilityTurretData)data;
			AudioClipExtension.Play (SoundDB.sound.overpower_on_01);
			GameWorld.S.modifiers.setTurretPowerUp(d.damageMultiplier, d.fireRateMultiplier, p.duration);
		}
	}
}
