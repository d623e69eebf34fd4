// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio keeps what is set on it and
// hands it back; no sound is made. A clip has a name and a length; a source "plays" for the clip's
// length in unscaled time (or until stopped when it loops or the length is unknown).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

    public sealed class AudioClip : Object
    {
        /// <summary>A blank clip of length 0 (the host names it; Unity scripts use AudioClip.Create).</summary>
        public AudioClip() { }
        internal float m_Length;
        internal int m_Samples, m_Channels = 2, m_Frequency = 44100;

        public float length => m_Length;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool preloadAudioData => true;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public bool GetData(float[] data, int offsetSamples) => true;
        public bool SetData(float[] data, int offsetSamples) => true;

        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
            => Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
            => new AudioClip
            {
                name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency,
                m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f,
            };
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        double m_StartedAt;
        public AudioSource() { }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public int timeSamples { get => clip != null ? (int)(time * clip.frequency) : 0; set { if (clip != null) time = (float)value / clip.frequency; } }
        public float time
        {
            get => m_Playing ? (float)(Time.s_Realtime - m_StartedAt) : 0f;
            set => m_StartedAt = Time.s_Realtime - value;
        }
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!loop && clip != null && clip.length > 0f && Time.s_Realtime - m_StartedAt >= clip.length / Math.Max(0.01f, Math.Abs(pitch))) m_Playing = false;
                return m_Playing;
            }
        }
        public bool isVirtual => false;

        public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.s_Realtime; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayScheduled(double time) => Play();
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        void Awake() { }
        void OnEnable() { if (playOnAwake && clip != null && !m_Playing) Play(); }
        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public AudioListener() { }
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
    }

    public sealed class AudioReverbZone : Behaviour { public AudioReverbZone() { } }
    public sealed class AudioLowPassFilter : Behaviour { public AudioLowPassFilter() { } public float cutoffFrequency { get; set; } = 5000f; }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
        public static double dspTime => Time.s_Realtime;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer whose exposed parameters keep the values set on them.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        public AudioMixer() { }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        public bool ClearFloat(string name) => m_Params.Remove(name);
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!m_Groups.TryGetValue(subPath ?? "", out var g)) m_Groups[subPath ?? ""] = g = new AudioMixerGroup { name = subPath, audioMixer = this };
            return new[] { g };
        }
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name, audioMixer = this };
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }
        public AudioMixer audioMixer { get; internal set; }
    }
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot() { }
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }
}
