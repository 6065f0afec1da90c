using System;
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
	/// Pools of instances under one root, one pool per prefab or resource path.
	/// </summary>
	class MultiObjectPool
	{
		public MultiObjectPool(GameObject root, int initialCount, Action<GameObject> onCreate)
		{
			throw new NotImplementedException("issue #4");
		}

		public GameObject Root
		{
			get { throw new NotImplementedException("issue #4"); }
		}

		public GameObject lockObj(GameObject prefab)
		{
			throw new NotImplementedException("issue #4");
		}

		public GameObject lockObj(string resourceName)
		{
			throw new NotImplementedException("issue #4");
		}

		public void reserve(string resourceName, int count)
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
