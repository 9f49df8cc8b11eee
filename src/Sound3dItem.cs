using System;
using UnityEngine;

/// <summary>
/// One pooled 3D sound of Sounder over the AudioSource of its object.
/// </summary>
public class Sound3dItem : MonoBehaviour
{
    public event Action<Transform> PlaySoundIsStoppedEvent;

    private AudioSource source;
    private bool playing;
    private float timeLeft;

    public bool isPlaying
    {
        get { return playing; }
    }

    public float Volume
    {
        set { source.volume = value; }
    }

    public void Init()
    {
        source = GetComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
    }

    /// <summary>
    /// time is the longest the sound plays, in real seconds: it stops then or when the clip ends.
    /// </summary>
    public void Play(AudioClip clip, float time)
    {
        source.clip = clip;
        source.Play();
        timeLeft = time;
        playing = true;
    }

    public void HardStop()
    {
        if (playing)
            Stop();
    }

    private void Update()
    {
        if (!playing)
            return;

        // Unscaled, as the sound itself plays on in slow motion.
        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft <= 0 || !source.isPlaying)
            Stop();
    }

    private void Stop()
    {
        source.Stop();
        playing = false;
        if (PlaySoundIsStoppedEvent != null)
            PlaySoundIsStoppedEvent(transform);
        // Each play subscribes its own handler, so a stop ends them.
        PlaySoundIsStoppedEvent = null;
    }
}
