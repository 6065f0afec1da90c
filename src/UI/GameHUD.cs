using System;
using GameData;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The in-game HUD on the field (UICamera.fallThrough): each touch held on the field is in
	/// GameWorld.touches until it is lifted. Its buttons: "WeaponSwitch", "EnergyRestore" (pays
	/// PlayerBase.energyRestoreCost in gold, refused at full energy) and, from the abilityButton
	/// template, one button per ability the profile has unlocked, named after the ability,
	/// abilityStep apart.
	/// </summary>
	class GameHUD : WindowView, IGameHUD
	{
		public AbilityButton abilityButton;
		public float abilityStep = 120f;

		void Start()
		{
			var p = GameManager.currentProfile;
			int n = 0;
			foreach (var a in Data.get<AbilityData>(DataType.Ability))
			{
				if (!p.itemIsUnlocked(a))
				{
					continue;
				}
				var go = Instantiate(abilityButton.gameObject, abilityButton.transform.parent);
				go.name = a.name;
				go.transform.localPosition = abilityButton.transform.localPosition + new Vector3(abilityStep * n++, 0f, 0f);
				go.GetComponent<AbilityButton>().init(a, p.getUpgradedData(a));
				go.SetActive(true);
			}
			Debug.Log("HUD: " + n + " abilities");
			GameManager.S.checkTutorial("Game");
		}

		public override void onClick(string button)
		{
			if (button == "WeaponSwitch")
			{
				GameWorld.S.toggleWeapon();
				Debug.Log("HUD: weapon " + GameWorld.S.playerControl.GetComponentInChildren<ChildTurret>().name);
				return;
			}
			if (PlayerBase.S.curEnergy >= PlayerBase.S.maxEnergy)
			{
				Debug.Log("Energy restore refused: energy full, " + PlayerBase.S.curEnergy + "/" + PlayerBase.S.maxEnergy);
				return;
			}
			var p = GameManager.currentProfile;
			int cost = PlayerBase.S.energyRestoreCost;
			if (p.getGold() < cost)
			{
				Debug.Log("Energy restore refused: gold " + p.getGold() + " < " + cost);
				return;
			}
			p.changeGold(-cost);
			PlayerBase.S.restoreEnergy();
			Debug.Log("Energy restored: " + PlayerBase.S.curEnergy + ", gold " + p.getGold());
		}

		void OnPress(bool pressed)
		{
			var touches = GameWorld.S.touches;
			int id = UICamera.currentTouchID;
			if (!pressed)
			{
				touches.Remove(id);
			}
			else if (!touches.Contains(id))
			{
				touches.Add(id);
			}
		}
	}
}
