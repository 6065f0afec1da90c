using System;

namespace ttCore
{
	/// <summary>
	/// A value that moves toward its target at a fixed speed per second (0 = at once).
	/// JustFinished is true only after the TimePass in which the value arrived.
	/// </summary>
	class EnvelopeF
	{
		float _value;
		float _target;
		float _speed;
		bool _justFinished;

		public EnvelopeF() : this(0f)
		{
		}

		public EnvelopeF(float value)
		{
			_value = value;
			_target = value;
		}

		public void Set(float value, float speed = 0)
		{
			_target = value;
			_speed = Math.Abs(speed);
			_justFinished = false;
			if (_speed <= 0f)
			{
				_value = value;
			}
		}

		/// <summary>
		/// Reaches the value in the given time, whatever the distance (0 = at once).
		/// </summary>
		public void SetWithTime(float value, float time = 0)
		{
			Set(value, time > 0f ? Math.Abs(value - _value) / time : 0f);
		}

		public void TimePass(float dt)
		{
			_justFinished = false;
			if (!IsFading())
				return;
			float step = _speed * dt;
			if (Math.Abs(_target - _value) <= step)
			{
				_value = _target;
				_justFinished = true;
			}
			else
			{
				_value += _target > _value ? step : -step;
			}
		}

		public float Get()
		{
			return _value;
		}

		public bool IsFading()
		{
			return _value != _target;
		}

		public bool JustFinished()
		{
			return _justFinished;
		}
	}

	/// <summary>
	/// An angle in degrees that turns toward its target the short way round at a speed in degrees
	/// per second (0 = at once).
	/// </summary>
	class EnvelopeAngle
	{
		float _deg;
		float _target;
		float _speed;
		bool _justFinished;

		public void setDeg(float angleDeg, float speed)
		{
			_target = angleDeg;
			_speed = Math.Abs(speed);
			_justFinished = false;
			if (_speed <= 0f)
			{
				_deg = angleDeg;
			}
		}

		public void timePass(float dt)
		{
			_justFinished = false;
			if (!isChanging())
				return;
			// Signed shortest difference in -180..180.
			float delta = (_target - _deg) % 360f;
			if (delta > 180f)
				delta -= 360f;
			else if (delta < -180f)
				delta += 360f;
			float step = _speed * dt;
			if (Math.Abs(delta) <= step)
			{
				_deg = _target;
				_justFinished = true;
			}
			else
			{
				_deg += delta > 0f ? step : -step;
			}
		}

		public float getDeg()
		{
			return _deg;
		}

		public bool isChanging()
		{
			return _deg != _target;
		}

		public bool justFinished()
		{
			return _justFinished;
		}
	}
}
