/*
 * Defence ability: makes the player base invulnerable for the upgraded duration and plays the
 * configured use sound.
 */
using UnityEngine;
using ttCore;
using GameData;


namespace Game
{
	class Ability_Defence : Game.IAbility, Game.IAbilityApplier
	{
		public void apply (AbilityData data, GameData.Upgrades.UpgradedData p)
		{
			PlayerBase.S.setInvulnerable (p.duration);
			var d = (AbilityDefenceData)data;
			AudioClipExtension.Play(SoundDB.sound.getSound(d.useSound));
		}
	}
}
