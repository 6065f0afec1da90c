using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>
	/// The Unity player's part: sets the data folder, registers prefabs and scenes, loads a scene,
	/// runs frames at a fixed step while it plays an input script, and quits as a phone does.
	/// Usage: dotnet run --project host -- host/&lt;script&gt; [--scene game]
	/// </summary>
	public static class Program
	{
		public const float step = 1f / 30f;

		static int _frames;
		static Dictionary<int, Vector2> _touches = new Dictionary<int, Vector2>();

		public static int Main(string[] args)
		{
			string scriptPath = null;
			string scene = "boot";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--scene" && i + 1 < args.Length)
					scene = args[++i];
				else
					scriptPath = args[i];
			}
			if (scriptPath == null)
			{
				Console.WriteLine("usage: dotnet run --project host -- host/<script> [--scene boot|game]");
				return 2;
			}
			string[] lines = File.ReadAllLines(scriptPath);

			string data = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			if (String.IsNullOrEmpty(data))
				data = Path.Combine(Directory.GetCurrentDirectory(), "host", "data");
			Directory.CreateDirectory(data);
			Application.persistentDataPath = data;

			Scenes.register();
			if (Array.IndexOf(Scenes.names, scene) < 0)
			{
				Console.WriteLine("host: scene '" + scene + "' is not known (scenes: " + String.Join(", ", Scenes.names) + ")");
				return 2;
			}

			Console.WriteLine("host: loading scene '" + scene + "', data in " + data);
			SceneManager.LoadScene(scene, LoadSceneMode.Additive);

			for (int n = 0; n < lines.Length && !Application.quitRequested; n++)
			{
				string line = lines[n].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("host: [" + time() + "] " + line);
				if (!run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
					break;
			}

			Console.WriteLine("host: quitting at " + time() + " after " + _frames + " frames");
			Engine.quit();
			return 0;
		}

		static string time()
		{
			return (_frames * step).ToString("0.00", CultureInfo.InvariantCulture) + "s";
		}

		/// <summary>
		/// Runs one script command; false stops the script (quit).
		/// </summary>
		static bool run(string[] w)
		{
			switch (w[0])
			{
				case "wait":
					frames((int)Math.Ceiling(num(w[1]) / step - 1e-4f));
					break;
				case "tap":
					Vector2 pos = w.Length >= 3 ? new Vector2(num(w[1]), num(w[2])) : centreOf(w[1]);
					if (pos.x < 0)
						break;
					UICamera.touchDown(0, pos);
					frames(1);
					UICamera.touchUp(0, pos);
					break;
				case "down":
				case "move":
					int id = int.Parse(w[1]);
					_touches[id] = new Vector2(num(w[2]), num(w[3]));
					if (w[0] == "down")
						UICamera.touchDown(id, _touches[id]);
					else
						UICamera.touchMove(id, _touches[id]);
					break;
				case "up":
					UICamera.touchUp(int.Parse(w[1]), _touches[int.Parse(w[1])]);
					_touches.Remove(int.Parse(w[1]));
					break;
				case "key":
					Input.pressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
					frames(1);
					break;
				case "pause":
					Engine.setPause(true);
					break;
				case "resume":
					Engine.setPause(false);
					break;
				case "seed":
					UnityEngine.Random.InitState(int.Parse(w[1]));
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("host: unknown command '" + w[0] + "'");
					break;
			}
			return true;
		}

		/// <summary>
		/// Runs count frames at the fixed step, stopping early once the game asked to quit.
		/// </summary>
		static void frames(int count)
		{
			for (int i = 0; i < count && !Application.quitRequested; i++)
			{
				Engine.runFrame(step);
				_frames++;
			}
		}

		static float num(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The screen centre of the active object with that name under the scenes' roots (a
		/// widget's position is its centre in pixels).
		/// </summary>
		static Vector2 centreOf(string name)
		{
			GameObject go = Scenes.find(name);
			if (go == null)
			{
				Console.WriteLine("host: tap: no active object named '" + name + "'");
				return new Vector2(-1, -1);
			}
			Vector3 p = go.transform.position;
			return new Vector2(p.x, p.y);
		}
	}
}
