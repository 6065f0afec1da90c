// Stand-in for Unity's player loop (UnityEngine): stand-in-only entry that runs a frame, pauses, quits and resets the engine.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> _pendingDestroy = new List<Object>();
		internal static string _loadingScene;
		static HashSet<long> _touching = new HashSet<long>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>One frame: time, Start, FixedUpdate, triggers, Update, LateUpdate, particles, then pending Destroys.</summary>
		public static void runFrame(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			Input._beginFrame();
			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (!b._started && _runs(b))
				{
					b._started = true;
					_send(b, "Start", null, false);
				}
			}
			// FixedUpdate runs exactly once per frame here, with the frame's deltaTime, unlike
			// Unity, which runs it zero or more times per frame on a fixed timestep.
			_phase("FixedUpdate");
			// Only sphere colliders are tested, only OnTriggerEnter is ever sent, and no Rigidbody
			// is needed; Unity also sends OnTriggerStay and OnTriggerExit and needs a Rigidbody on
			// one of the two colliders.
			_checkTriggers();
			_phase("Update");
			_phase("LateUpdate");
			ParticleSystem._tick(Time.deltaTime);
			_flushDestroy();
			Input._endFrame();
		}

		/// <summary>OnApplicationPause(paused) then OnApplicationFocus(!paused) to every active behaviour.</summary>
		public static void setPause(bool paused)
		{
			_broadcast("OnApplicationPause", paused);
			_broadcast("OnApplicationFocus", !paused);
		}

		/// <summary>The app ends as on a phone: every scene object is destroyed (OnDestroy).</summary>
		public static void quit()
		{
			// Unlike Unity, no OnApplicationQuit is sent before the objects are destroyed, and
			// objects marked as assets are kept.
			_destroyAll(false);
		}

		/// <summary>Destroys everything (assets too) and clears every registry of the stand-in.</summary>
		public static void reset()
		{
			_destroyAll(true);
			_objects.Clear();
			_behaviours.Clear();
			_pendingDestroy.Clear();
			_touching.Clear();
			_loadingScene = null;
			Resources._clear();
			SceneManager._clear();
			ParticleSystem._playing.Clear();
			Analytics.Analytics.events.Clear();
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input._clear();
			Application.quitRequested = false;
		}

		static void _destroyAll(bool assets)
		{
			foreach (GameObject go in _objects.ToArray())
			{
				if (go && go.transform._parent == null && (assets || !go._asset))
				{
					_destroyNow(go);
				}
			}
			_pendingDestroy.Clear();
		}

		static void _phase(string message)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (b._started && _runs(b))
				{
					_send(b, message, null, false);
				}
			}
		}

		static bool _runs(MonoBehaviour b)
		{
			return !b._destroyed && b._awoken && b.enabled && b._go.activeInHierarchy;
		}

		static void _broadcast(string message, object arg)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (_runs(b))
				{
					_send(b, message, arg, true);
				}
			}
		}

		// ---- messages ----

		internal static MethodInfo _find(Type type, string name, bool withArg)
		{
			Dictionary<string, MethodInfo> cache;
			if (!_methods.TryGetValue(type, out cache))
			{
				cache = new Dictionary<string, MethodInfo>();
				_methods[type] = cache;
			}
			string key = withArg ? name + "/1" : name;
			MethodInfo mi;
			if (!cache.TryGetValue(key, out mi))
			{
				for (Type t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0))
						{
							mi = m;
							break;
						}
					}
				}
				cache[key] = mi;
			}
			return mi;
		}

		/// <summary>Calls the message on b if it has it (taking the argument, or none); exceptions are logged.</summary>
		internal static bool _send(MonoBehaviour b, string name, object arg, bool hasArg)
		{
			MethodInfo mi = hasArg ? _find(b.GetType(), name, true) : null;
			object[] args = null;
			if (mi != null)
			{
				args = new object[] { arg };
			}
			else
			{
				mi = _find(b.GetType(), name, false);
			}
			if (mi == null)
			{
				return false;
			}
			try
			{
				mi.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException != null ? e.InnerException : e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		internal static void _wake(MonoBehaviour b)
		{
			if (!b._awoken)
			{
				b._awoken = true;
				_send(b, "Awake", null, false);
			}
			if (b.enabled && !b._destroyed && b._go.activeInHierarchy)
			{
				_send(b, "OnEnable", null, false);
			}
		}

		/// <summary>go's activeInHierarchy flipped: Awake/OnEnable or OnDisable down the part of the tree that follows it.</summary>
		internal static void _activeChanged(GameObject go, bool active)
		{
			_activeChanged(go, active, true);
		}

		static void _activeChanged(GameObject go, bool active, bool root)
		{
			if (!root && !go._activeSelf)
			{
				return;
			}
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b._destroyed)
				{
					continue;
				}
				if (active)
				{
					if (go.activeInHierarchy)
					{
						_wake(b);
					}
				}
				else if (b._awoken && b.enabled)
				{
					_send(b, "OnDisable", null, false);
				}
			}
			foreach (Transform t in go.transform._children.ToArray())
			{
				_activeChanged(t._go, active, false);
			}
		}

		// ---- destroying ----

		static void _flushDestroy()
		{
			while (_pendingDestroy.Count > 0)
			{
				Object[] list = _pendingDestroy.ToArray();
				_pendingDestroy.Clear();
				foreach (Object o in list)
				{
					_destroyNow(o);
				}
			}
			_behaviours.RemoveAll(b => b._destroyed);
		}

		internal static void _destroyNow(Object o)
		{
			if (!o)
			{
				return;
			}
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.transform._parent != null)
				{
					go.transform._parent._children.Remove(go.transform);
				}
				_destroyTree(go);
				return;
			}
			Component c = o as Component;
			// Destroying a Transform is silently ignored here, whereas Unity logs an error and
			// refuses.
			if (c != null && !(c is Transform))
			{
				_destroyComponent(c, c._go.activeInHierarchy);
				c._go._components.Remove(c);
			}
			else if (c == null)
			{
				o._destroyed = true;
			}
		}

		static void _destroyTree(GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (Transform t in go.transform._children.ToArray())
			{
				_destroyTree(t._go);
			}
			foreach (Component c in go._components.ToArray())
			{
				_destroyComponent(c, active);
			}
			_objects.Remove(go);
			go._destroyed = true;
		}

		static void _destroyComponent(Component c, bool active)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b._awoken && !b._destroyed)
			{
				if (active && b.enabled)
				{
					_send(b, "OnDisable", null, false);
				}
				_send(b, "OnDestroy", null, false);
			}
			if (c is ParticleSystem)
			{
				ParticleSystem._playing.Remove((ParticleSystem)c);
			}
			c._destroyed = true;
		}

		// ---- triggers ----

		static void _checkTriggers()
		{
			var cols = new List<SphereCollider>();
			foreach (GameObject go in _objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go._components)
				{
					SphereCollider s = c as SphereCollider;
					if (s != null && !s._destroyed)
					{
						cols.Add(s);
					}
				}
			}
			var now = new HashSet<long>();
			var enter = new List<SphereCollider>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					SphereCollider a = cols[i], b = cols[j];
					if (!a.isTrigger && !b.isTrigger || !a._overlaps(b.transform.position, b.worldRadius))
					{
						continue;
					}
					long key = a._id < b._id ? ((long)a._id << 32) | (uint)b._id : ((long)b._id << 32) | (uint)a._id;
					now.Add(key);
					if (!_touching.Contains(key))
					{
						enter.Add(a);
						enter.Add(b);
					}
				}
			}
			_touching = now;
			for (int i = 0; i < enter.Count; i += 2)
			{
				_trigger(enter[i], enter[i + 1]);
				_trigger(enter[i + 1], enter[i]);
			}
		}

		static void _trigger(Collider self, Collider other)
		{
			if (!self || !other || !self._go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in self._go._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b._awoken && !b._destroyed)
				{
					_send(b, "OnTriggerEnter", other, true);
				}
			}
		}
	}
}
