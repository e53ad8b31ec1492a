using Core.Utils;
using UnityEngine.Audio;

namespace Core.Audio
{
    /// <summary>
    /// The game's mixer and sound effects, with the player's audio on/off choice saved (on by
    /// default). No sound goes out: a sound effect played is remembered as the last clip.
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private const string MUSIC_VOLUME = "MusicVolume";
        private const string SFX_VOLUME = "SFXVolume";
        private const float VOLUME_ON = 0f;
        private const float VOLUME_OFF = -80f;

        private AudioMixer m_audioMixer;
        private string m_lastClip;

        public bool AudioEnabled
        {
            get { return SaveDataManager.GetBool(BucketCore.AUDIO_ENABLED, true); }
        }

        protected override void Init()
        {
            m_audioMixer = new AudioMixer("Master", "Master/Music", "Master/SFX");
            UpdateChannels();
        }

        public void SetAudioEnable(bool enable)
        {
            SaveDataManager.SetBool(BucketCore.AUDIO_ENABLED, enable);
            UpdateChannels();
        }

        public void PlayOneShot(string clip, int priority = 0, float volume = 1f)
        {
            m_lastClip = clip;
        }

        public string GetLastClip()
        {
            return m_lastClip;
        }

        /// <summary>
        /// Silences everything while an ad plays; UpdateChannels restores the player's choice.
        /// </summary>
        public void MuteForAds()
        {
            SetVolume(VOLUME_OFF);
        }

        public void UpdateChannels()
        {
            SetVolume(AudioEnabled ? VOLUME_ON : VOLUME_OFF);
        }

        public AudioMixer GetAudioMixer()
        {
            return m_audioMixer;
        }

        private void SetVolume(float volume)
        {
            m_audioMixer.SetFloat(MUSIC_VOLUME, volume);
            m_audioMixer.SetFloat(SFX_VOLUME, volume);
        }
    }
}
