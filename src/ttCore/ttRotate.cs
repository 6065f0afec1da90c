using System;
using UnityEngine;

namespace ttCore
{
	/// <summary>
	/// Spins its object while playing.
	/// </summary>
	class ttRotate : MonoBehaviour
	{
		public bool autostart = true;

		public void play()
		{
			throw new NotImplementedException("issue #4");
		}

		public void stop()
		{
			throw new NotImplementedException("issue #4");
		}
	}

	/// <summary>
	/// Marks an object in a prefab (e.g. the container the player's turrets go into).
	/// </summary>
	class ttGizmoView : MonoBehaviour
	{
	}
}
