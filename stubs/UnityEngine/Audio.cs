// Stand-in for the Unity engine: audio (AudioClip, AudioSource, AudioListener).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        public float length => m_Length;

        // Placeholder clip of the given length; no sample data.
        public static AudioClip Create(string name, float lengthSeconds)
        {
            // Unity's AudioClip.Create takes a sample count, channel count and frequency, not a
            // length in seconds.
            return new AudioClip { name = name, m_Length = lengthSeconds };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    // Playback is simulated: the playhead moves with Time.unscaledTime at the source's pitch.
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_IgnoreListenerVolume;

        [NonSerialized] private bool playing;
        [NonSerialized] private float startPosition; // playhead when playback (re)started
        [NonSerialized] private float startClock;    // Time.unscaledTime at that moment
        [NonSerialized] private float nextStart;     // where the next Play starts

        public AudioClip clip
        {
            get => m_Clip;
            set { if (value != m_Clip) Stop(); m_Clip = value; }
        }

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool ignoreListenerVolume { get => m_IgnoreListenerVolume; set => m_IgnoreListenerVolume = value; }

        public float pitch
        {
            get => m_Pitch;
            set
            {
                // Rebase so the playhead keeps moving from where it is at the new rate.
                if (playing)
                {
                    startPosition = RawPosition();
                    startClock = Time.unscaledTime;
                }
                m_Pitch = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || m_Clip == null)
                    return false;
                // Unity's isPlaying follows the actual audio output; here a non-looping source
                // stops counting as playing once the computed playhead reaches the clip length,
                // and only when this is read.
                if (m_Loop || RawPosition() < m_Clip.length)
                    return true;
                playing = false;
                return false;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying)
                    return nextStart;
                float pos = RawPosition();
                float length = m_Clip.length;
                if (length <= 0f)
                    return 0f;
                pos %= length;
                return pos < 0f ? pos + length : pos;
            }
            set
            {
                if (isPlaying)
                {
                    startPosition = value;
                    startClock = Time.unscaledTime;
                }
                else
                    nextStart = value;
            }
        }

        public void Play()
        {
            if (m_Clip == null)
                return;
            playing = true;
            startPosition = nextStart;
            startClock = Time.unscaledTime;
            nextStart = 0f;
        }

        public void Stop()
        {
            playing = false;
            nextStart = 0f;
        }

        private float RawPosition()
        {
            return startPosition + (Time.unscaledTime - startClock) * m_Pitch;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
