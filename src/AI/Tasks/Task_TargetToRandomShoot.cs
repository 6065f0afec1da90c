/*
 * Timed shooting task: start begins shooting and arms the countdown, and each process tick aims at
 * a random point on the base line if the owner has no target, tries to shoot, and finishes when
 * the time runs out.
 */
using UnityEngine;

namespace AI.Tasks
{
	class Task_TargetToRandomShoot : ITask
	{
		private float _shootTime;
		private float _shootTimer;

		public Task_TargetToRandomShoot(float shootTime)
		{
			_shootTime = shootTime;
		}

		public void start(IAIObject owner)
		{
			owner.beginShoot();
			_shootTimer = _shootTime;
		}

		public void stop(IAIObject owner)
		{
			owner.endShoot();
		}

		public bool process(float dt, IAIObject owner)
		{
			if (!owner.isTargeting())
			{
                Bounds b = GameWorld.S.worldSize;
                // The x comes from targetBaseX, y is zero, and z is random within the world
                // bounds.
                Vector3 target = new Vector3(GameWorld.S.targetBaseX, 0, ttExtensions.randomFloat(b.min.z, b.max.z));
                owner.targetToPos(target, false);
			}

			owner.tryShoot();

			_shootTimer -= dt;

			return (_shootTimer <= 0);
		}
	}
}
