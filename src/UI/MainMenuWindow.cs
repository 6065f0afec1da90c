using Core;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The main menu: three profile slots (buttons "Slot0".."Slot2"); a tap creates the slot's
	/// profile when empty, selects it, gives it the daily visit reward once a day and starts
	/// loading its current level. "Achievements" signs in to Google Play and shows its achievements.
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
			if (button == "Achievements")
			{
				GameManager.S.OpenAndroidAchivements();
				return;
			}
			int id = int.Parse(button.Substring(4));
			ProfileManager profiles = GameManager.S.profiles;
			if (profiles.get(id) == null)
			{
				profiles.create(id);
			}
			profiles.select(id);
			Profile p = profiles.getCurrent();
			if (p.isTodayNotVisited())
			{
				int gold = p.getGold(), silver = p.getSilver();
				int day = p.doVisitToday();
				Debug.Log("Daily visit: day " + day + ", gold +" + (p.getGold() - gold) + ", silver +" + (p.getSilver() - silver));
			}
			GameManager.S.switchState(GameManager.State.LoadingGame);
		}
	}
}
