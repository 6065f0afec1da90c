using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound clips, by field and by name. There are no sound files here: each name gets a
/// blank placeholder clip, made once.
/// </summary>
class SoundDB
{
	public static SoundDB sound = new SoundDB();

	public AudioClip mines_field_01;
	public AudioClip overpower_on_01;
	public AudioClip finalExplosion;

	Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

	public SoundDB()
	{
		mines_field_01 = getSound("mines_field_01");
		overpower_on_01 = getSound("overpower_on_01");
		finalExplosion = getSound("finalExplosion");
	}

	public AudioClip getSound(string name)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip))
		{
			clip = new AudioClip(name, 1f);
			_clips[name] = clip;
		}
		return clip;
	}
}

/// <summary>
/// Plays sounds; looped ones run until stopped. Nothing is heard here: what plays is logged.
/// </summary>
class SoundManager : MonoBehaviour
{
	public static SoundManager instance = null;

	List<AudioClip> _looped = new List<AudioClip>();
	public bool audioPaused { get; private set; }

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void SetAudioPause(bool pause)
	{
		audioPaused = pause;
		Debug.Log("sound: " + (pause ? "paused" : "resumed"));
	}

	public void PlaySound(AudioClip clip)
	{
		if (!audioPaused)
		{
			Debug.Log("sound: play " + clip.name);
		}
	}

	public void PlaySoundLooped(AudioClip clip)
	{
		_looped.Add(clip);
		Debug.Log("sound: loop " + clip.name);
	}

	public void stopPlayingSound(AudioClip clip)
	{
		if (_looped.Remove(clip))
		{
			Debug.Log("sound: stop " + clip.name);
		}
	}
}
