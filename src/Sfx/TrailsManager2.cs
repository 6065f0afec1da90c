using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sfx.Landscape
{
	/// <summary>
	/// Draws the trails that enemies leave on the ground from their TrailRef points: while a
	/// TrailRef is added, its trail gets a ground point each time the point has moved far enough.
	/// </summary>
	class TrailsManager2 : MonoBehaviour
	{
		public static TrailsManager2 S = null;

		/// <summary>
		/// Distance between two trail points, and how many points a trail keeps.
		/// </summary>
		public float step = 0.5f;
		public int maxPoints = 20;

		Dictionary<TrailRef, TrailData> _trails = new Dictionary<TrailRef, TrailData>();

		void Awake()
		{
			S = this;
		}

		void OnDestroy()
		{
			S = null;
		}

		public void AddTrail(TrailRef trailRef)
		{
			if (!_trails.ContainsKey(trailRef))
			{
				_trails[trailRef] = new TrailData();
			}
		}

		public void ReleaseTrail(TrailRef trailRef)
		{
			_trails.Remove(trailRef);
		}

		void LateUpdate()
		{
			foreach (var kv in _trails)
			{
				var pts = kv.Value.points;
				var p = kv.Key.transform.position.toX0Z();
				if (pts.Count == 0 || Vector3.Distance(pts[pts.Count - 1], p) >= step)
				{
					pts.Add(p);
					if (pts.Count > maxPoints)
					{
						pts.RemoveAt(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// A point of an enemy that leaves a trail.
	/// </summary>
	class TrailRef : MonoBehaviour
	{
	}

	/// <summary>
	/// One trail drawn by TrailsManager2: its ground points, oldest first.
	/// </summary>
	class TrailData
	{
		public List<Vector3> points = new List<Vector3>();
	}
}
