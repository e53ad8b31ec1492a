// Stand-in for Unity's engine: audio without sound out. Clips have a name and a length, an AudioSource
// keeps its clip, volume and playing state (advanced by the frame clock), a mixer holds named groups.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_samples;
        private int m_frequency;

        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_samples = lengthSamples, channels = channels, m_frequency = frequency };
        }

        public float length
        {
            get { return m_frequency == 0 ? 0f : m_samples / (float)m_frequency; }
        }

        public int samples
        {
            get { return m_samples; }
        }

        public int frequency
        {
            get { return m_frequency; }
        }

        public int channels { get; private set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private double m_startedAt = -1;
        private float m_startTime;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool playOnAwake = true;
        public int priority = 128;
        public AudioMixerGroup outputAudioMixerGroup;

        // Playing until the clip's length has passed on the frame clock (always, when looping).
        public bool isPlaying
        {
            get { return m_startedAt >= 0 && clip != null && (loop || time < clip.length); }
        }

        public float time
        {
            get
            {
                if (m_startedAt < 0)
                {
                    return m_startTime;
                }
                float t = m_startTime + (float)(Time.s_time - m_startedAt) * pitch;
                return loop && clip != null && clip.length > 0f ? t % clip.length : t;
            }
            set
            {
                m_startTime = value;
                if (m_startedAt >= 0)
                {
                    m_startedAt = Time.s_time;
                }
            }
        }

        public void Play()
        {
            m_startTime = 0f;
            m_startedAt = Time.s_time;
        }

        public void Stop()
        {
            m_startTime = 0f;
            m_startedAt = -1;
        }

        public void Pause()
        {
            m_startTime = time;
            m_startedAt = -1;
        }

        public void UnPause()
        {
            m_startedAt = Time.s_time;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        // Stand-in addition: the mixer's groups, named by their path ("Master", "Master/Music", ...).
        public AudioMixer(params string[] groupPaths)
        {
            foreach (string path in groupPaths)
            {
                m_groups.Add(new AudioMixerGroup(this, path));
            }
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> found = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup group in m_groups)
            {
                if (group.m_path.StartsWith(subPath, System.StringComparison.Ordinal) || group.name.StartsWith(subPath, System.StringComparison.Ordinal))
                {
                    found.Add(group);
                }
            }
            return found.ToArray();
        }

        public bool SetFloat(string name, float value)
        {
            m_floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string m_path;

        internal AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            m_path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }

        public AudioMixer audioMixer { get; }
    }
}
