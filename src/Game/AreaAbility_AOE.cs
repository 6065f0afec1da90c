/*
 * Area damage ability that TargetPointer runs in three steps: a camera shake first, then the
 * upgraded damage with no damage type on each enemy in range, then the explosion, crater and
 * sound.
 */
using UnityEngine;
using ttCore;
using GameData;

namespace Game
{
	class AreaAbility_AOE : Game.IAbility, Game.IAreaAbilityApplier
	{
		public void	beforeApply (TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p)
		{
			if (EZCameraShake.CameraShaker.Instance != null)
				EZCameraShake.CameraShaker.Instance.ShakeOnce (2f, 14f, 1f, 0.5f);
		}
		public void	applyToEnemy (TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p, Enemy obj)
		{
			obj.damageable.onDamage (p.damage, DamageType.None);
		}
		public void	afterApply (TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p)
		{
			var d = (AbilityAOEData)data;
			if (GlobalPrefabs.S.aoeFX.aoeExplosionFX != null)
			{
				GameWorld.S.spawnExplosion (GlobalPrefabs.S.aoeFX.aoeExplosionFX, pointer.transform.position,
					p.radius);
				// The crater appears only together with the explosion FX and is scaled to 1.5
				// times the radius, e.g. radius 4 gives 6.
				if (GlobalPrefabs.S.aoeFX.aoeExplosionCraterPrefab != null)
					GlobalPrefabs.S.aoeFX.aoeExplosionCraterPrefab.spawnCrater (pointer.transform.position, 
						p.radius * 1.5f);
			}
			AudioClipExtension.Play (SoundDB.sound.getSound (d.useSound));
		}
	}
}
