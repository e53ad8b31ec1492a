// Stand-in for Unity's engine: audio without sound out. Clips have a name and a length, an AudioSource
// keeps its clip, volume and mixer group, a mixer holds named groups and its parameters.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }

        public float length { get; private set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public AudioMixerGroup outputAudioMixerGroup;

        public void Play()
        {
        }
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
                m_groups.Add(new AudioMixerGroup { name = path.Substring(path.LastIndexOf('/') + 1) });
            }
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_groups.FindAll(group => group.name.StartsWith(subPath, System.StringComparison.Ordinal)).ToArray();
        }

        public bool SetFloat(string name, float value)
        {
            m_floats[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup()
        {
        }
    }
}
