// Stand-in for EZ Camera Shake (camera shake plug-in): each ShakeOnce adds a shake that fades in, then fades out, moving
// the shaker's transform a little around where it was; a finished shake is removed and the offset taken back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShakeInstance
	{
		public float Magnitude;
		public float Roughness;
		float _fadeIn;
		float _fadeOut;
		float _time;
		float _seed;

		public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			Magnitude = magnitude;
			Roughness = roughness;
			_fadeIn = fadeInTime;
			_fadeOut = fadeOutTime;
			_seed = UnityEngine.Random.Range(0f, 100f);
		}

		public bool IsFinished
		{
			get { return _time >= _fadeIn + _fadeOut; }
		}

		// 0..1: rises over the fade-in time, then falls over the fade-out time.
		public float NormalizedFadeTime
		{
			get
			{
				if (_time < _fadeIn)
				{
					return _time / _fadeIn;
				}
				return _fadeOut > 0f ? Math.Max(0f, 1f - (_time - _fadeIn) / _fadeOut) : 0f;
			}
		}

		internal Vector3 update(float dt)
		{
			_time += dt;
			float k = Magnitude * NormalizedFadeTime * CameraShaker.POS_INFLUENCE;
			double t = (_time + _seed) * Roughness;
			return new Vector3((float)Math.Sin(t * 7.1) * k, (float)Math.Sin(t * 5.3 + 1.7) * k, (float)Math.Sin(t * 6.7 + 3.1) * k);
		}
	}

	public class CameraShaker : MonoBehaviour
	{
		public const float POS_INFLUENCE = 0.15f;
		public static CameraShaker Instance;

		readonly List<CameraShakeInstance> _shakes = new List<CameraShakeInstance>();
		Vector3 _offset;

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			var shake = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
			_shakes.Add(shake);
			return shake;
		}

		void Update()
		{
			Vector3 sum = new Vector3(0f, 0f, 0f);
			for (int i = _shakes.Count - 1; i >= 0; i--)
			{
				sum = sum + _shakes[i].update(Time.deltaTime);
				if (_shakes[i].IsFinished)
				{
					_shakes.RemoveAt(i);
				}
			}
			transform.localPosition = transform.localPosition - _offset + sum;
			_offset = sum;
		}
	}
}
