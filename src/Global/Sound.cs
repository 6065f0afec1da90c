using System;
using UnityEngine;

/// <summary>
/// The game's sound clips, by field and by name.
/// </summary>
class SoundDB
{
	public static SoundDB sound;

	public AudioClip mines_field_01;
	public AudioClip overpower_on_01;
	public AudioClip finalExplosion;

	public AudioClip getSound(string name)
	{
		throw new NotImplementedException("issue #4");
	}
}

/// <summary>
/// Plays sounds; looped ones run until stopped.
/// </summary>
class SoundManager : MonoBehaviour
{
	public static SoundManager instance = null;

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
		throw new NotImplementedException("issue #4");
	}

	public void PlaySoundLooped(AudioClip clip)
	{
		throw new NotImplementedException("issue #4");
	}

	public void stopPlayingSound(AudioClip clip)
	{
		throw new NotImplementedException("issue #4");
	}
}
