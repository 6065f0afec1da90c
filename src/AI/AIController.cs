using System;
using UnityEngine;

namespace AI
{
	/// <summary>
	/// What an AI controller and its tasks drive (an enemy).
	/// </summary>
	public interface IAIObject
	{
		void beginShoot();
		bool tryShoot();
		void endShoot();
		bool canShoot();
		bool isTargeting();
		void targetToPos(Vector3 target, bool instant);
	}

	/// <summary>
	/// One step of a controller's behaviour; process returns true when the task is done.
	/// </summary>
	interface ITask
	{
		void start(IAIObject owner);
		void stop(IAIObject owner);
		bool process(float dt, IAIObject owner);
	}

	/// <summary>
	/// Drives one enemy, made by the controller name in the enemy's data.
	/// </summary>
	class AIController
	{
		public static AIController create(string controllerName)
		{
			throw new NotImplementedException("issue #4");
		}

		public void bind(IAIObject owner)
		{
			throw new NotImplementedException("issue #4");
		}

		public void control(float dt)
		{
			throw new NotImplementedException("issue #4");
		}

		public bool canMoveToBase
		{
			get { throw new NotImplementedException("issue #4"); }
		}
	}
}
