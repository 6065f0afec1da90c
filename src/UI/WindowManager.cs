using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The in-game HUD: touch area, weapon switch, energy restore and ability buttons.
	/// </summary>
	interface IGameHUD
	{
	}

	/// <summary>
	/// Stack of the windows shown over the current state. A window is the prefab "ui/&lt;Window&gt;"
	/// put under the UI root (the UICamera's object); each one opens above the one below it.
	/// </summary>
	class WindowManager
	{
		public enum Window
		{
			GameTutorial,
			MainMenu,
			Intermission
		}

		List<WindowView> _stack = new List<WindowView>();

		public int count
		{
			get { return _stack.Count; }
		}

		public void pushWindow(Window window, params object[] args)
		{
			Debug.Log("WindowManager: open " + window);
			var prefab = Resources.Load("ui/" + window) as GameObject;
			var root = UnityEngine.Object.FindObjectOfType<UICamera>();
			var go = UnityEngine.Object.Instantiate(prefab, root != null ? root.transform : null);
			go.name = window.ToString();
			// Each window's widgets lie above every widget of the windows below, so touches reach only the top one.
			foreach (var w in go.GetComponentsInChildren<UIWidget>())
			{
				w.depth += _stack.Count * 10;
			}
			var view = go.GetComponent<WindowView>();
			_stack.Add(view);
			view.open(args);
			GameManager.S.checkTutorial(window.ToString());
		}

		public void closeTop()
		{
			var view = _stack[_stack.Count - 1];
			_stack.RemoveAt(_stack.Count - 1);
			Debug.Log("WindowManager: close " + view.name);
			view.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(view.gameObject);
		}

		public void closeAll()
		{
			while (_stack.Count > 0)
			{
				closeTop();
			}
		}

		/// <summary>
		/// The back key: closes the top window unless it is the state's own window (keepFirst and
		/// only one open); false when nothing was closed.
		/// </summary>
		public bool back(bool keepFirst)
		{
			if (_stack.Count <= (keepFirst ? 1 : 0))
			{
				return false;
			}
			closeTop();
			return true;
		}
	}
}
