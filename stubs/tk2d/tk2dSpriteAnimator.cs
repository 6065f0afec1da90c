// Stand-in for 2D Toolkit's sprite animator (sprite animation plug-in): plays a clip for its duration and then fires
// AnimationCompleted. No frames are drawn.
using System;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public float duration = 0.5f;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimationClip defaultClip = new tk2dSpriteAnimationClip();
	public bool playAutomatically = true;
	[NonSerialized]
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	bool _playing;
	float _time;

	void Start()
	{
		if (playAutomatically)
		{
			PlayFrom(0f);
		}
	}

	public void PlayFrom(float clipStartTime)
	{
		_time = clipStartTime;
		_playing = defaultClip != null;
	}

	public void Stop()
	{
		_playing = false;
	}

	void Update()
	{
		if (!_playing)
		{
			return;
		}
		_time += Time.deltaTime;
		if (_time >= defaultClip.duration)
		{
			_playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, defaultClip);
			}
		}
	}
}
