/*
 * Task that does nothing on start or stop and finishes on the first tick the owner can shoot.
 */
using UnityEngine;

namespace AI.Tasks
{
	class Task_WaitCanShoot : ITask
	{
		public Task_WaitCanShoot()
		{
		}

		public void start(IAIObject owner)
		{
		}

		public void stop(IAIObject owner)
		{
		}

		public bool process(float dt, IAIObject owner)
		{
			return owner.canShoot();
		}
	}
}
