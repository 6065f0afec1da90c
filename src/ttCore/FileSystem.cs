using System;
using System.IO;

namespace ttCore
{
	/// <summary>
	/// Files of the game kept under persistentDataPath.
	/// </summary>
	public static class FileSystem
	{
		public static string persistentDataPath { get; set; }

		public static string makeFullPath(string fileName)
		{
			return Path.Combine(persistentDataPath, fileName);
		}

		/// <summary>
		/// Null when the file does not exist.
		/// </summary>
		public static Stream readFile(string fileName)
		{
			var path = makeFullPath(fileName);
			if (!File.Exists(path))
				return null;
			return File.OpenRead(path);
		}

		/// <summary>
		/// Creates or truncates the file, making its folder when needed.
		/// </summary>
		public static Stream writeFile(string fileName)
		{
			var path = makeFullPath(fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return File.Create(path);
		}

		public static void deleteFile(string fileName)
		{
			var path = makeFullPath(fileName);
			if (File.Exists(path))
				File.Delete(path);
		}
	}
}
