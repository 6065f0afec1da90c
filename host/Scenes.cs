using System.Collections.Generic;
using com.obletix;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>
	/// What the Unity editor would hold as assets: the prefabs the game loads by path and the
	/// scenes, each built as GameObjects carrying the game's components.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// The scenes the host can start: boot, and the game scene ("game": GameWorld with
		/// WorldParams, PlayerBase, the camera and the HUD; see GameScene).
		/// </summary>
		public static readonly string[] names = { "boot", "game" };

		/// <summary>
		/// The top-level objects the scene builders made; the script's "tap NAME" searches their
		/// hierarchies.
		/// </summary>
		static readonly List<GameObject> roots = new List<GameObject>();

		public static void register()
		{
			prefab<GlobalCtx>("core/GlobalCtx");
			Effects.register();
			Windows.register();
			GameScene.register();

			SceneManager.registerScene("boot", buildBoot);
		}

		/// <summary>
		/// A prefab: an inactive GameObject (so no Awake runs) with its component, registered
		/// under its Resources path.
		/// </summary>
		public static T prefab<T>(string path) where T : Component
		{
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			go.SetActive(false);
			T c = go.AddComponent<T>();
			Resources.registerPrefab(path, go);
			return c;
		}

		public static GameObject root(string name)
		{
			GameObject go = new GameObject(name);
			roots.Add(go);
			return go;
		}

		/// <summary>
		/// The active object with that name under the scenes' roots, or null.
		/// </summary>
		public static GameObject find(string name)
		{
			foreach (GameObject r in roots)
			{
				if (r == null)
					continue;
				foreach (Transform t in r.GetComponentsInChildren<Transform>())
				{
					if (t.name == name)
						return t.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// The boot scene: EntryPoint (marks the game as started from boot), GameManager, the
		/// services GameManager reads in Start, and the UI root the windows open under.
		/// </summary>
		static void buildBoot()
		{
			root("EntryPoint").AddComponent<EntryPoint>();
			root("GameManager").AddComponent<GameManager>();
			root("AdManager").AddComponent<AdManager>();
			root("SoundManager").AddComponent<SoundManager>();
			root("UI Root").AddComponent<UICamera>();
		}
	}
}
