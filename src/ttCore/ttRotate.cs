using System;
using UnityEngine;

namespace ttCore
{
	/// <summary>
	/// Spins its object while playing: speed degrees a second about each local axis.
	/// </summary>
	class ttRotate : MonoBehaviour
	{
		public bool autostart = true;
		public Vector3 speed = new Vector3(720f, 0f, 0f);

		bool _playing;

		void Start()
		{
			if (autostart)
			{
				play();
			}
		}

		public void play()
		{
			_playing = true;
		}

		public void stop()
		{
			_playing = false;
		}

		void Update()
		{
			if (_playing)
			{
				transform.localRotation = transform.localRotation * Quaternion.Euler(speed * GameTime.deltaTime);
			}
		}
	}

	/// <summary>
	/// Marks an object in a prefab (e.g. the container the player's turrets go into).
	/// </summary>
	class ttGizmoView : MonoBehaviour
	{
	}
}
