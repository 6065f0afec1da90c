using System;
using UnityEngine;

namespace ttCore
{
	static class AudioClipExtension
	{
		public static void Play(this AudioClip clip)
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
