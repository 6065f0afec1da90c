// Stand-in for Unity's static services (UnityEngine): Time, Debug (to standard output), Application, Input, Screen, GUI, Random.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to standard output with a prefix and with newlines turned into spaces in
		/// this stub, unlike Unity, which writes to its own log.
		/// </summary>
		public static void Log(object message)
		{
			Console.Out.WriteLine("[Log] " + _text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("[Warning] " + _text(message));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("[Error] " + _text(message));
		}

		public static void LogException(Exception exception)
		{
			string at = exception.TargetSite != null && exception.TargetSite.DeclaringType != null
				? " (at " + exception.TargetSite.DeclaringType.FullName + "." + exception.TargetSite.Name + ")" : "";
			Console.Out.WriteLine("[Exception] " + exception.GetType().FullName + ": " + exception.Message.Replace('\n', ' ') + at);
		}

		static string _text(object message)
		{
			return message == null ? "Null" : message.ToString().Replace('\n', ' ');
		}
	}

	public static class Application
	{
		/// <summary>Stand-in setter: the host (or a test) chooses the folder.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static bool isPlaying { get { return true; } }
		/// <summary>Set by Quit(); the host then calls Engine.quit().</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>
		/// Quit only sets quitRequested in this stub, unlike Unity, which closes the running
		/// player.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		/// <summary>Stand-in: GetKeyDown(key) is true during the next frame.</summary>
		public static void pressKey(KeyCode key)
		{
			_pressed.Add(key);
		}

		internal static void _beginFrame()
		{
			_down.UnionWith(_pressed);
			_pressed.Clear();
		}

		internal static void _endFrame()
		{
			_down.Clear();
		}

		internal static void _clear()
		{
			_pressed.Clear();
			_down.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the
		/// real display.
		/// </summary>
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix { get; set; }
	}

	public static class Random
	{
		static System.Random _rnd = new System.Random();

		public static void InitState(int seed)
		{
			_rnd = new System.Random(seed);
		}

		/// <summary>In [0, 1].</summary>
		public static float value
		{
			get { return (float)(_rnd.Next(0, 16777217) / 16777216.0); }
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive == minInclusive)
			{
				return minInclusive;
			}
			return maxExclusive > minInclusive ? _rnd.Next(minInclusive, maxExclusive) : _rnd.Next(maxExclusive + 1, minInclusive + 1);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
					{
						return v;
					}
				}
			}
		}
	}
}
