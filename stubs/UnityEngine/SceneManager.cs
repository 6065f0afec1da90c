// Stand-in for Unity's scene management (UnityEngine.SceneManagement): scenes built by registered builders, loaded and unloaded by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Scene work here finishes at once.</summary>
	public class AsyncOperation
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();

		/// <summary>Stand-in: build() creates the scene's objects when it is loaded.</summary>
		public static void registerScene(string name, Action build)
		{
			_builders[name] = build;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>Runs the builder now; what it creates belongs to the scene. Single first destroys every other scene's objects.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Action build;
			if (!_builders.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: not registered");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine._objects.ToArray())
				{
					if (go && !go._asset && go.transform._parent == null)
					{
						Engine._destroyNow(go);
					}
				}
			}
			string before = Engine._loadingScene;
			Engine._loadingScene = sceneName;
			try
			{
				build();
			}
			finally
			{
				Engine._loadingScene = before;
			}
		}

		/// <summary>Destroys the scene's objects now (OnDestroy).</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			foreach (GameObject go in Engine._objects.ToArray())
			{
				if (go && !go._asset && go._scene == sceneName && go.transform._parent == null)
				{
					Engine._destroyNow(go);
				}
			}
			return new AsyncOperation();
		}

		internal static void _clear()
		{
			_builders.Clear();
		}
	}
}
