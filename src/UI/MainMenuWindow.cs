using Core;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The main menu: three profile slots (buttons "Slot0".."Slot2"); a tap creates the slot's
	/// profile when empty, selects it and starts loading its current level.
	/// </summary>
	class MainMenuWindow : WindowView
	{
		public UILabel[] slots;

		public override void open(object[] args)
		{
			for (int i = 0; i < slots.Length; ++i)
			{
				Profile p = GameManager.S.profiles.get(i);
				slots[i].text = "Slot " + (i + 1) + ": " + (p == null ? "new game" : "level " + (p.getCurrentLevel() + 1) + ", gold " + p.getGold() + ", silver " + p.getSilver());
				Debug.Log("MainMenu: " + slots[i].text);
			}
		}

		public override void onClick(string button)
		{
			int id = int.Parse(button.Substring(4));
			ProfileManager profiles = GameManager.S.profiles;
			if (profiles.get(id) == null)
			{
				profiles.create(id);
			}
			profiles.select(id);
			GameManager.S.switchState(GameManager.State.LoadingGame);
		}
	}
}
