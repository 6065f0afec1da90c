using System;
using Game;
using GameData;
using GameData.Upgrades;
using ttCore;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The HUD button of an ability the profile has unlocked. A press uses it when the base has
	/// the energy and the cooldown is over: an IAbilityApplier applies at once, an area ability
	/// takes a TargetPointer ("pointer/" + its view) for the pressing touch. A use spends the
	/// energy, is reported to GameWorld and starts the cooldown, less Modifiers.actionCooldown.
	/// </summary>
	class AbilityButton : MonoBehaviour
	{
		AbilityData _data;
		UpgradedData _uData;
		IAbility _logic;
		float _cooldown;

		public void init(AbilityData data, UpgradedData uData)
		{
			_data = data;
			_uData = uData;
			// As Game.Building.attachBuildingLogic: the class named by the data, in Game.
			_logic = Activator.CreateInstance(Type.GetType("Game." + data.logic)) as IAbility;
		}

		void Update()
		{
			_cooldown -= GameTime.deltaTime;
		}

		void OnPress(bool pressed)
		{
			if (!pressed)
			{
				return;
			}
			if (_cooldown > 0f || PlayerBase.S.curEnergy < _uData.energy)
			{
				Debug.Log("Ability refused: " + _data.name + ", energy " + PlayerBase.S.curEnergy + "/" + _uData.energy + ", cooldown " + Mathf.Max(0f, _cooldown));
				return;
			}
			var area = _logic as IAreaAbilityApplier;
			if (area == null)
			{
				((IAbilityApplier)_logic).apply(_data, _uData);
				onUsed(_data, _uData);
				return;
			}
			var d = (AreaAbilityData)_data;
			var pointer = GameWorld.S.pool.lockObj("pointer/" + d.view);
			pointer.GetComponent<TargetPointer>().init(area, d, _uData, onUsed);
			Debug.Log("Ability " + _data.name + ": pointer out, game paused");
		}

		void onUsed(AbilityData data, UpgradedData uData)
		{
			Debug.Log("Ability used: " + data.name);
			PlayerBase.S.spentEnergy(uData.energy);
			GameWorld.S.doOnAbilityUsed(data);
			_cooldown = data.cooldown - GameWorld.S.modifiers.actionCooldown;
		}
	}
}
