using System;
using UnityEngine;

namespace Sfx.Landscape
{
	/// <summary>
	/// Draws the trails that enemies leave on the ground from their TrailRef points.
	/// </summary>
	class TrailsManager2 : MonoBehaviour
	{
		public static TrailsManager2 S = null;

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
			throw new NotImplementedException("issue #4");
		}

		public void ReleaseTrail(TrailRef trailRef)
		{
			throw new NotImplementedException("issue #4");
		}
	}

	/// <summary>
	/// A point of an enemy that leaves a trail.
	/// </summary>
	class TrailRef : MonoBehaviour
	{
	}

	/// <summary>
	/// One trail drawn by TrailsManager2.
	/// </summary>
	class TrailData
	{
	}
}
