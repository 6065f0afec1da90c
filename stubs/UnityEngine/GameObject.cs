// Stand-in for Unity's GameObject (UnityEngine): active flags, components, scene membership, messages on activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] internal bool _activeSelf = true;
		[NonSerialized] internal bool _asset;
		[NonSerialized] internal string _scene;
		readonly Transform _transform;

		/// <summary>
		/// A plain field that takes any string here; Unity's tag is a property that rejects tags
		/// not defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool active)
		{
			this.name = name;
			_activeSelf = active;
			_scene = Engine._loadingScene != null ? Engine._loadingScene : "main";
			_transform = new Transform();
			_transform._go = this;
			_components.Add(_transform);
			Engine._objects.Add(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		internal bool _activeChain
		{
			get { return _activeSelf && (_transform._parent == null || _transform._parent._go._activeChain); }
		}

		public bool activeInHierarchy
		{
			get { return !_asset && !_destroyed && _activeChain; }
		}

		public void SetActive(bool value)
		{
			_setActiveInternal(value);
		}

		internal void _setActiveInternal(bool value)
		{
			bool before = activeInHierarchy;
			_activeSelf = value;
			if (before != activeInHierarchy)
			{
				Engine._activeChanged(this, !before);
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
				{
					AddComponent(r.m_Type0);
				}
			}
			Component c = _attach(componentType);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && activeInHierarchy)
			{
				Engine._wake(b);
			}
			return c;
		}

		internal Component _attach(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c._go = this;
			_components.Add(c);
			if (c is MonoBehaviour)
			{
				Engine._behaviours.Add((MonoBehaviour)c);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (type.IsInstanceOfType(c) && c)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T && c)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			_collect(list, false, true);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			_collect(list, true, includeInactive);
			return list.ToArray();
		}

		void _collect<T>(List<T> list, bool children, bool includeInactive)
		{
			if (!includeInactive && !_activeChain)
			{
				return;
			}
			foreach (Component c in _components)
			{
				if (c is T && c)
				{
					list.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform t in _transform._children)
				{
					t._go._collect(list, true, includeInactive);
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (t._go._activeChain)
				{
					T c = t._go.GetComponent<T>();
					if (c != null)
					{
						return c;
					}
				}
			}
			return default(T);
		}

		// ---- messages ----

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (activeInHierarchy)
			{
				foreach (Component c in _components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b)
					{
						// The options argument is never read here; Unity logs an error for a
						// missing receiver only with RequireReceiver, so with the one option
						// defined in this stub the outcome is the same.
						Engine._send(b, methodName, value, true);
					}
				}
			}
		}
	}
}
