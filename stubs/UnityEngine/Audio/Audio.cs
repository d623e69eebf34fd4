// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio keeps what is set on it and
// hands it back; no sound is made. A clip has a name and a length; a source "plays" for the clip's
// length in unscaled time (or until stopped when it loops or the length is unknown).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>A blank clip of length 0 (the host names it; Unity scripts use AudioClip.Create).</summary>
        public AudioClip() { }
        internal float m_Length;

        public float length => m_Length;

        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
            => new AudioClip
            {
                name = name,
                m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f,
            };
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        double m_StartedAt;
        public AudioSource() { }

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!loop && clip != null && clip.length > 0f && Time.s_Realtime - m_StartedAt >= clip.length / Math.Max(0.01f, Math.Abs(pitch))) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.s_Realtime; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

        void Awake() { }
        void OnEnable() { if (playOnAwake && clip != null && !m_Playing) Play(); }
        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public AudioListener() { }
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer whose exposed parameters keep the values set on them.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public AudioMixer() { }
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
    }
}
