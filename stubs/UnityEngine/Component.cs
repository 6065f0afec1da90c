// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): parts of a GameObject; MonoBehaviour messages run by Engine.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;

		public GameObject gameObject
		{
			get { return _go; }
		}

		public Transform transform
		{
			get { return _go.transform; }
		}

		public override string name
		{
			get { return _go.name; }
			set { _go.name = value; }
		}

		public bool CompareTag(string tag)
		{
			return _go.tag == tag;
		}

		public T GetComponent<T>()
		{
			return _go.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _go.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return _go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _go.GetComponentsInChildren<T>(false);
		}

		public T GetComponentInParent<T>()
		{
			return _go.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		/// <summary>A MonoBehaviour that has had Awake gets OnEnable/OnDisable when this changes on an active object.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b._awoken && !b._destroyed && _go.activeInHierarchy)
				{
					Engine._send(b, value ? "OnEnable" : "OnDisable", null, false);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken;
		[NonSerialized] internal bool _started;
	}
}
