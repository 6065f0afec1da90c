/*
 * Area stun ability: plays the use sound, stuns each enemy in range for a time cut by its EMP
 * resistance, then shows a stun explosion sized to the radius.
 */
using UnityEngine;
using ttCore;
using GameData;

namespace Game
{
	class AreaAbility_Stun : Game.IAbility, Game.IAreaAbilityApplier
	{
		public void	beforeApply (TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p)
		{
			var d = (AbilityStunData)data;
			AudioClipExtension.Play (SoundDB.sound.getSound (d.useSound));
		}
		public void	applyToEnemy (TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p, Enemy obj)
		{
			// Only the first EMP entry counts; percent 25 gives 0.75 of the duration, 100 or more
			// gives none, and with no entry the full duration applies.
			var resList = obj.data.resistance;
			int resCount = resList.Length;
			float mulRes = 1f;
			for (int i = 0; i < resCount; ++i)
			{
				var r = resList [i];
				if (r.resistance == DamageType.EMP)
				{
					mulRes = System.Math.Max (0f, 1f - r.percent * 0.01f);
					break;
				}
			}

			obj.applyStun (p.duration * mulRes);
		}
		public void	afterApply (TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p)
		{
			if (GlobalPrefabs.S.stunFX.stunExplosionFX != null)
			{
				GameWorld.S.spawnExplosion (GlobalPrefabs.S.stunFX.stunExplosionFX, pointer.transform.position, p.radius);
			}
		}
	}
}
