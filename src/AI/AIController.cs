using System;
using UnityEngine;
using AI.Tasks;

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
		void setSpeed(float speedK, bool instant);
		float getX();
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
	/// Drives one enemy, made by the controller name in the enemy's data. "Basic" moves in to a
	/// random x of the enemy moving area, stops and then loops its tasks: wait, wait until it can
	/// shoot, shoot at random points of the base line. "Rusher" never stops: it loops the same
	/// tasks while it drives on to the base.
	/// </summary>
	class AIController
	{
		IAIObject _owner;
		bool _rusher;
		bool _movingIn;
		float _stopX;
		int _task;
		ITask[] _tasks = { new Task_Wait(1f), new Task_WaitCanShoot(), new Task_TargetToRandomShoot(2f) };

		public static AIController create(string controllerName)
		{
			if (controllerName != "Basic" && controllerName != "Rusher")
			{
				throw new ArgumentException("Unknown AI controller '" + controllerName + "'");
			}
			return new AIController { _rusher = controllerName == "Rusher" };
		}

		public void bind(IAIObject owner)
		{
			_owner = owner;
			var eb = GameWorld.S.enemyMovingArea;
			_stopX = UnityEngine.Random.Range(eb.min.x, eb.max.x);
			_movingIn = !_rusher;
			_task = 0;
			owner.setSpeed(1f, false);
			if (_rusher)
			{
				_tasks[0].start(owner);
			}
		}

		public void control(float dt)
		{
			if (_movingIn)
			{
				if (_owner.getX() > _stopX)
				{
					return;
				}
				_movingIn = false;
				_owner.setSpeed(0f, false);
				_tasks[0].start(_owner);
			}
			var t = _tasks[_task];
			if (t.process(dt, _owner))
			{
				t.stop(_owner);
				_task = (_task + 1) % _tasks.Length;
				_tasks[_task].start(_owner);
			}
		}

		public bool canMoveToBase
		{
			get { return _rusher; }
		}
	}
}
