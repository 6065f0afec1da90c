// Stand-in for Unity's Resources and assets (UnityEngine): prefabs registered by path, text and png files read from Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static readonly string[] _textExt = { ".txt", ".xml", ".bytes", ".json" };

		/// <summary>Stand-in: go's hierarchy becomes an asset (out of every scene, never gets messages), active again.</summary>
		public static void registerPrefab(string path, GameObject go)
		{
			if (go.transform._parent != null)
			{
				go.transform._parent._children.Remove(go.transform);
				go.transform._parent = null;
			}
			Transform._setScene(go.transform, null, true);
			go._activeSelf = true;
			_assets[path] = go;
		}

		public static Object Load(string path)
		{
			Object o;
			if (_assets.TryGetValue(path, out o) && o)
			{
				return o;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in _textExt)
			{
				if (File.Exists(file + ext))
				{
					o = new TextAsset(File.ReadAllBytes(file + ext));
					break;
				}
			}
			if (o == null && File.Exists(file + ".png"))
			{
				o = new Texture();
			}
			if (o != null)
			{
				o.name = Path.GetFileName(path);
				_assets[path] = o;
			}
			return o;
		}

		/// <summary>For a component type, the component on the prefab's root.</summary>
		public static T Load<T>(string path) where T : Object
		{
			Object o = Load(path);
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				return go.GetComponent<T>();
			}
			return o as T;
		}

		internal static void _clear()
		{
			_assets.Clear();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public string text { get { return new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF'); } }
	}

	/// <summary>A blank placeholder image.</summary>
	public class Texture : Object
	{
		public int width { get { return 1; } }
		public int height { get { return 1; } }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Stand-in: a silent clip (the game never asks its length).</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
		}
	}
}
