using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the player hears, written out: after every frame the audio sources are checked, and the
    /// clips that started since the last screen are listed ("sound: Tap, BuyCar"), muted ones
    /// marked; the music track and its volume are shown when they change.
    /// </summary>
    static class SoundWatch
    {
        struct State
        {
            public AudioClip clip;
            public bool playing;
            public float time;
        }

        static readonly Dictionary<AudioSource, State> states = new Dictionary<AudioSource, State>();
        static readonly List<string> heard = new List<string>();
        static string lastMusic = "";

        public static void Poll()
        {
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                if (source.GetComponent<MainMusic>() != null)
                    continue;
                bool playing = source.isPlaying;
                var now = new State { clip = source.clip, playing = playing, time = playing ? source.time : 0 };
                State old;
                bool known = states.TryGetValue(source, out old);
                bool started = playing && (!known || !old.playing || old.clip != now.clip || (!source.loop && now.time + 0.001f < old.time));
                if (started && now.clip != null)
                    heard.Add(now.clip.name + (Volume(source) <= 0.001f ? " (muted)" : ""));
                states[source] = now;
            }
        }

        static float Volume(AudioSource source)
        {
            return source.volume * (source.ignoreListenerVolume ? 1f : AudioListener.volume);
        }

        public static void Print(TextWriter o)
        {
            if (heard.Count > 0)
            {
                var grouped = heard.GroupBy(x => x).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
                o.WriteLine("sound: " + string.Join(", ", grouped));
                heard.Clear();
            }

            string music = "";
            foreach (MainMusic m in Object.FindObjectsOfType<MainMusic>())
            {
                var source = m.GetComponent<AudioSource>();
                if (source != null && source.isPlaying && source.clip != null)
                    music = source.volume <= 0.001f ? "off" : source.clip.name + " at volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture);
            }
            if (music != lastMusic && music.Length > 0)
                o.WriteLine("music: " + music);
            lastMusic = music;

            foreach (AudioSource dead in states.Keys.Where(s => s == null).ToList())
                states.Remove(dead);
        }
    }

    /// <summary>
    /// Runs the game's frames for the host, checking the sounds after each.
    /// </summary>
    static class Frames
    {
        public static void One()
        {
            EngineHost.RunFrame();
            SoundWatch.Poll();
        }

        public static void Run(float seconds)
        {
            int frames = (int)System.Math.Ceiling(seconds / EngineHost.FrameStep - 1e-4);
            for (int i = 0; i < frames; i++)
                One();
        }
    }
}
