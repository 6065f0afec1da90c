using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sfx.Landscape
{
	/// <summary>
	/// The trails that enemies leave on the ground from their TrailRef points: a TrailRef's trail
	/// is drawn from AddTrail until ReleaseTrail.
	/// </summary>
	class TrailsManager2 : MonoBehaviour
	{
		public static TrailsManager2 S = null;

		HashSet<TrailRef> _trails = new HashSet<TrailRef>();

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
			_trails.Add(trailRef);
		}

		public void ReleaseTrail(TrailRef trailRef)
		{
			_trails.Remove(trailRef);
		}
	}

	/// <summary>
	/// A point of an enemy that leaves a trail.
	/// </summary>
	class TrailRef : MonoBehaviour
	{
	}

	/// <summary>
	/// One trail (Enemy keeps one beside each TrailRef).
	/// </summary>
	class TrailData
	{
	}
}
