/*
 * Keeps one music player alive across scene loads. A later instance passes its clip list to the
 * first one and restarts it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MainMusic : MonoBehaviour
{
	static MainMusic current;

	private AudioSource source;
	public AudioClip[] Musics;
	public bool playOnAwake;

	void Start()
	{
		if (current != null)
		{
			current.Musics = Musics;
			current.Replay();
			return;
		}
		current = this;
		source = GetComponent<AudioSource>();
		// With this set, AudioListener volume does not affect the music, which follows
		// PlayerData.musicVolume instead.
		source.ignoreListenerVolume = true;
		current.Replay();
		DontDestroyOnLoad(gameObject);  
	}

	public void Replay()
	{
		source.clip = GetRandomMusic();
		source.volume = PlayerData.musicVolume;
		source.Play();
	}

	public static float volume
	{
		set { current.source.volume = value; }
	}

	private AudioClip GetRandomMusic()
	{
		// The integer Random.Range excludes its upper bound, so the index is always in range. An
		// empty array throws.
		return Musics[UnityEngine.Random.Range(0, Musics.Length)];
	}
}
