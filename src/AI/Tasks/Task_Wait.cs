/*
 * Waiting task: start reloads the timer from the constructor value, and process counts it down by
 * dt, finishing at zero or below.
 */
using UnityEngine;

namespace AI.Tasks
{
	class Task_Wait : ITask
	{
		private float _time;
		private float _timer;

		public Task_Wait(float waitTime)
		{
			_time = waitTime;
		}

		public void start(IAIObject owner)
		{
			_timer = _time;
		}

		public void stop(IAIObject owner)
		{
		}

		public bool process(float dt, IAIObject owner)
		{
			_timer -= dt;
			return (_timer <= 0);
		}
	}
}
