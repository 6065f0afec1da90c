/*
 * Builds three window prefabs (MainMenu, Intermission, GameTutorial). Each is an inactive root
 * carrying its WindowView and a screen-sized Background at depth 0, with children centred at x 640
 * and placed by y. register fills the view's label fields from the helpers and registers the root
 * under "ui/" plus its name.
 */
using UI;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The windows' prefabs ("ui/&lt;Window&gt;"), laid out on the 1280 x 720 screen: a full-screen
	/// background that takes the touches meant for the windows below, labels, and buttons (a sprite
	/// with a WindowButton above its label) named as the script taps them.
	/// </summary>
	public static class Windows
	{
		public static void register()
		{
			var menu = window<MainMenuWindow>("MainMenu");
			menu.slots = new UILabel[3];
			for (int i = 0; i < 3; i++)
			{
				// Slot buttons land at y 480, 360 and 240; slots keeps each button's inner label,
				// not its sprite.
				menu.slots[i] = button(menu, "Slot" + i, 480 - i * 120);
			}
			button(menu, "Achievements", 100);
			Resources.registerPrefab("ui/MainMenu", menu.gameObject);

			var im = window<IntermissionWindow>("Intermission");
			im.result = label(im, "Result", 600);
			im.kills = label(im, "Kills", 500);
			im.gold = label(im, "Gold", 420);
			im.silver = label(im, "Silver", 340);
			im.achievments = label(im, "Achieved", 260);
			button(im, "Continue", 140);
			Resources.registerPrefab("ui/Intermission", im.gameObject);

			var tut = window<TutorialWindow>("GameTutorial");
			tut.icon = widget<UITexture>(tut, "Icon", 640, 540, 128, 128, 1);
			tut.text = label(tut, "Text", 380);
			button(tut, "Close", 200);
			Resources.registerPrefab("ui/GameTutorial", tut.gameObject);
		}

		static T window<T>(string name) where T : WindowView
		{
			GameObject go = new GameObject(name);
			// Kept inactive, as Scenes.prefab does, so the view's Awake does not run while it is
			// only a prefab.
			go.SetActive(false);
			T view = go.AddComponent<T>();
			// Centred at half the screen's size with the screen's full size, so it covers the
			// whole screen.
			widget<UIWidget>(view, "Background", Screen.width / 2, Screen.height / 2, Screen.width, Screen.height, 0);
			return view;
		}

		static T widget<T>(Component parent, string name, float x, float y, int width, int height, int depth) where T : UIWidget
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			T w = go.AddComponent<T>();
			w.width = width;
			w.height = height;
			w.depth = depth;
			return w;
		}

		static UILabel label(Component view, string name, float y)
		{
			return widget<UILabel>(view, name, 640, y, 800, 60, 1);
		}

		static UILabel button(Component view, string name, float y)
		{
			UISprite b = widget<UISprite>(view, name, 640, y, 400, 100, 2);
			b.gameObject.AddComponent<WindowButton>();
			// Returns the button's label, not its sprite, so callers can set the button's text.
			return widget<UILabel>(b, "Label", 0, 0, 400, 100, 1);
		}
	}
}
