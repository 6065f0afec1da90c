using System;
using UnityEngine;

namespace ttCore
{
	static class AudioClipExtension
	{
		/// <summary>
		/// Plays the clip once through the SoundManager, when there is one.
		/// </summary>
		public static void Play(this AudioClip clip)
		{
			if (SoundManager.instance != null)
			{
				SoundManager.instance.PlaySound(clip);
			}
		}
	}
}
