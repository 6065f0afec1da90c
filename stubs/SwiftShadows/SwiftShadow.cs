// Stand-in for Swift Shadows (blob-shadow plug-in): a shadow registers with the shadow manager's list while enabled;
// UnregisterShadow takes it out, so it is no longer drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
	public class SwiftShadow : MonoBehaviour
	{
		public static readonly List<SwiftShadow> registered = new List<SwiftShadow>();

		void OnEnable()
		{
			if (!registered.Contains(this))
			{
				registered.Add(this);
			}
		}

		void OnDisable()
		{
			UnregisterShadow();
		}

		void OnDestroy()
		{
			UnregisterShadow();
		}

		public void UnregisterShadow()
		{
			registered.Remove(this);
		}
	}
}
