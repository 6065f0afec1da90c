// Stand-in for AndroidTool (the game's Android storage bridge): the storage folders come from the environment variables
// ANDROID_LOCAL_STORAGE and ANDROID_EXTERNAL_STORAGE; off a phone they are unset and the folders are empty strings.
using System;

namespace ttCore
{
	public static class AndroidTool
	{
		public static string GetLocalStorageDir()
		{
			return Environment.GetEnvironmentVariable("ANDROID_LOCAL_STORAGE") ?? "";
		}

		public static string GetExternalStorageDir()
		{
			return Environment.GetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE") ?? "";
		}
	}
}
