using UnityEngine;

namespace ttCore
{
	/// <summary>
	/// Game clock: the frame time that play logic uses, zero while the game is paused.
	/// </summary>
	static class GameTime
	{
		public static bool gamePaused { get; set; }

		public static float deltaTime
		{
			get { return gamePaused ? 0f : Time.deltaTime; }
		}

		/// <summary>
		/// Sets the engine's time scale. The game only switches it at once (time 0); there is no
		/// frame hook here to ramp it over time.
		/// </summary>
		public static void setTimeScale(float scale, float time)
		{
			Debug.Log("GameTime: timeScale=" + scale);
			Time.timeScale = scale;
		}
	}
}
