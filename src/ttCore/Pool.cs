using System;
using System.Collections.Generic;
using UnityEngine;

namespace ttCore
{
	/// <summary>
	/// An object kept in a MultiObjectPool, told when it is taken out and when it goes back.
	/// </summary>
	public interface IPoolObject
	{
		void onBeforeLock();
		void onBeforeUnlock();
	}

	/// <summary>
	/// Pools of instances under one root, one pool per prefab or resource path. A free instance is
	/// inactive under the root. lockObj hands one out as it is (still inactive, still under the
	/// root) after telling its IPoolObject components onBeforeLock: they, or the caller, activate
	/// it and give it a parent.
	/// </summary>
	class MultiObjectPool
	{
		GameObject _root;
		Action<GameObject> _onCreate;
		Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();

		/// <summary>
		/// The game makes its pools empty (initialCount 0) and fills them with reserve.
		/// </summary>
		public MultiObjectPool(GameObject root, int initialCount, Action<GameObject> onCreate)
		{
			_root = root;
			_onCreate = onCreate;
		}

		public GameObject Root
		{
			get { return _root; }
		}

		public GameObject lockObj(GameObject prefab)
		{
			Stack<GameObject> free = _getFree(prefab);
			GameObject go = free.Count > 0 ? free.Pop() : _create(prefab);
			go.GetComponent<PoolTag>().free = false;
			var items = go.GetComponents<IPoolObject>();
			for (int i = 0; i < items.Length; i++)
			{
				items[i].onBeforeLock();
			}
			return go;
		}

		public GameObject lockObj(string resourceName)
		{
			return lockObj(_load(resourceName));
		}

		/// <summary>
		/// Adds count free instances of the prefab at that Resources path.
		/// </summary>
		public void reserve(string resourceName, int count)
		{
			GameObject prefab = _load(resourceName);
			Stack<GameObject> free = _getFree(prefab);
			for (int i = 0; i < count; i++)
			{
				free.Push(_create(prefab));
			}
		}

		/// <summary>
		/// Puts a locked instance back: onBeforeUnlock, inactive, under the root. Freeing a free
		/// instance again does nothing.
		/// </summary>
		internal void unlock(GameObject go, PoolTag tag)
		{
			if (tag.free)
			{
				return;
			}
			var items = go.GetComponents<IPoolObject>();
			for (int i = 0; i < items.Length; i++)
			{
				items[i].onBeforeUnlock();
			}
			go.SetActive(false);
			go.transform.SetParent(_root.transform, false);
			tag.free = true;
			_getFree(tag.prefab).Push(go);
		}

		GameObject _load(string resourceName)
		{
			var prefab = Resources.Load(resourceName) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("MultiObjectPool: no prefab at '" + resourceName + "'");
			}
			return prefab;
		}

		Stack<GameObject> _getFree(GameObject prefab)
		{
			Stack<GameObject> free;
			if (!_free.TryGetValue(prefab, out free))
			{
				free = new Stack<GameObject>();
				_free[prefab] = free;
			}
			return free;
		}

		GameObject _create(GameObject prefab)
		{
			var go = UnityEngine.Object.Instantiate(prefab, _root.transform);
			var tag = go.AddComponent<PoolTag>();
			tag.pool = this;
			tag.prefab = prefab;
			tag.free = true;
			if (_onCreate != null)
			{
				_onCreate(go);
			}
			go.SetActive(false);
			return go;
		}
	}

	/// <summary>
	/// Marks an instance made by a MultiObjectPool: its pool and prefab. Not copied by Instantiate,
	/// so a copy of a pooled object belongs to no pool.
	/// </summary>
	class PoolTag : MonoBehaviour
	{
		[NonSerialized] public MultiObjectPool pool;
		[NonSerialized] public GameObject prefab;
		[NonSerialized] public bool free;
	}
}
