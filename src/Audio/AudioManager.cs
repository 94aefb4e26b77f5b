/*
 * Plays sound effects and music from an inspector-filled list of keyed clips and sets two mixer
 * volume parameters from saved settings. One instance survives scene loads. Init must be called
 * after DataSaver.InitSave, because it reads volumes and mute flags from the loaded save. Clip
 * lookups go through a dictionary that Init fills with non-music clips and that is topped up
 * lazily for music, while volume lookups still scan the _sounds array.
 */
using System.Collections.Generic;
using System.Linq;
using Enums;
using Saver;
using UnityEngine;
using UnityEngine.Audio;

namespace Audio
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// This list is the source for every lookup. GetVolumeByKey, GetClipByKey and GetIsMusicKey
        /// use First, which throws InvalidOperationException when no entry has the key.
        /// </summary>
        [SerializeField] private Sound[] _sounds;
        [SerializeField] private AudioSource _musicSource;
        [SerializeField] private AudioSource _sfxSource;
        [SerializeField] private AudioSource _sfxLoopSource;
        [SerializeField] private AudioMixer _mixer;
        
        /// <summary>
        /// These are the limits of the mixer range; ConvertVolumeToMixerValue maps a 0..1 level
        /// into them.
        /// </summary>
        private const float MUTE_VOLUME = -40f;
        private const float MAX_VOLUME = 20f;
        
        public static AudioManager Instance;

        public string sfxVolumeParameterName = "SfxVolume";
        public string musicVolumeParameterName = "MusicVolume";

        public static bool BgIsActiv = false;
        public static bool Inited = false;
        /// <summary>
        /// Filled by LoadAllSounds and by GetAudioClip. It is empty before Init, so a lookup then
        /// falls back to scanning _sounds.
        /// </summary>
        private Dictionary<AudioSoundKey,AudioClip> _audioClips = new();

        /// <summary>
        /// These read the live mute flag of each source, which MuteMusic and MuteSfx set.
        /// </summary>
        public bool MusicIsActive => !_musicSource.mute;
        public bool SfxIsActive => !_sfxSource.mute;

        public AudioSoundKey CurrentSfxKey;

        [System.Serializable]
        public class Sound
        {
            public AudioSoundKey Key;
            public AudioClip Clip;
            public bool IsMusic;
            public float Volume = 1f;
        }

        [HideInInspector]public float MusicVol;
        [HideInInspector]public float SfxVol;
        
        private void Awake()
        {
            // The first instance registers itself. Any later copy destroys its own GameObject and
            // returns early, so it never reaches DontDestroyOnLoad.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
            
            DontDestroyOnLoad(gameObject);
        }

        public void Init()
        {
            // Volumes are applied before the mute flags. Each Set*Volume call also writes its
            // clamped value back into the save, in memory only.
            LoadAllSounds();
            
            Debug.Log($"DataSaver.LoadSoundVol() {DataSaver.LoadSoundVol()}");
            SetSfxVolume(DataSaver.LoadSoundVol());
            SetMusicVolume(DataSaver.LoadMusicVol());
            MuteSfx(DataSaver.LoadSound());
            MuteMusic(DataSaver.LoadMusic());
            
            Inited = true;
        }

        private void LoadAllSounds()
        {
            _audioClips = new();
            foreach (var s in _sounds)
            {
                // Music entries are skipped here and are cached only when GetAudioClip is first
                // asked for them.
                if(s.IsMusic) continue;
                
                // Duplicate keys overwrite each other, so the last non-music entry with a given
                // key wins.
                _audioClips[s.Key] = s.Clip;
            }
        }
        
        #region Music
        public bool ToggleMusic()
        {
            // Flips the saved mute flag rather than the source's own flag, applies it, stores the
            // new state and writes the save to disk. Returns true when music is now muted.
            MuteMusic(!DataSaver.LoadMusic());
            DataSaver.SaveMusic(_musicSource.mute);
            return _musicSource.mute;
        }

        public void MuteMusic(bool active)
        {
            _musicSource.mute = active;
        }


        #endregion


        #region SFX
        public bool ToggleSfx()
        {
            // Works like ToggleMusic: the saved flag is inverted, applied to the SFX source,
            // stored and written. A result of true means effects are now muted.
            MuteSfx(!DataSaver.LoadSound());
            DataSaver.SaveSound(_sfxSource.mute);
            return _sfxSource.mute;
        }

        public void MuteSfx(bool active)
        {
            _sfxSource.mute = active;
        }

        #endregion

        private float GetVolumeByKey(AudioSoundKey key) => _sounds.First(s =>  s.Key == key).Volume;
        private AudioClip GetClipByKey(AudioSoundKey key) => _sounds.First(s =>  s.Key == key).Clip;

        private bool GetIsMusicKey(AudioSoundKey key) => _sounds.First(s =>  s.Key == key).IsMusic;

        public void PlaySfxSound(AudioSoundKey key)
        {
            // A missing key yields null and leaves CurrentSfxKey unchanged, though the debug line
            // below still prints.
            var audioClip = GetAudioClip(key);
            
            if (audioClip != null && _sfxSource != null)
            {
                // The entry's Volume is passed as the one-shot scale, on top of the mixer level.
                _sfxSource.PlayOneShot(audioClip, GetVolumeByKey(key));
                CurrentSfxKey = key;
            }
            
            Debug.Log("PlaySfxSound " + key.ToString());
        }

        public void PlaySfxSound(AudioClip clip)
        {
            if (clip != null && _sfxSource != null)
                _sfxSource.PlayOneShot(clip);
        }


        public void PlayMusic(AudioSoundKey audioKey)
        {
            var clip = GetAudioClip(audioKey);
            Debug.Log("PlayMusic " + clip);

            if (clip != null)
            {
                if (_musicSource.isPlaying)
                    _musicSource.Stop();
                    
                _musicSource.clip = clip;
                // The per-clip volume is set on the source itself, separately from the mixer level
                // that SetMusicVolume controls.
                _musicSource.volume = GetVolumeByKey(audioKey);
                _musicSource.Play();
            }
        }

        public void StopMusic()
        {
            if (_musicSource.isPlaying) 
                _musicSource.Stop();
        }

        public AudioClip GetAudioClip(AudioSoundKey key)
        {
            if (_audioClips.ContainsKey(key))
                return _audioClips[key];

            // On a cache miss the list is scanned. A found clip is cached so later calls skip the
            // scan, while a missing key or a null clip logs an error and returns null on every
            // call.
            var sound = _sounds.FirstOrDefault(s => s.Key == key);
            
            if (sound != null && sound.Clip != null)
            {
                _audioClips[key] = sound.Clip;
                return sound.Clip;
            }

            Debug.LogError($"Sound clip not found for key: {key}");
            return null;
        }
        
        public void SetMusicVolume(float volume)
        {
            // The value is clamped before it is stored, so 1.4 becomes 1 and -0.2 becomes 0. The
            // save gets an in-memory update only; nothing is written to disk here.
            MusicVol = Mathf.Clamp01(volume);
            var mixerValue = ConvertVolumeToMixerValue(MusicVol);
            _mixer.SetFloat(musicVolumeParameterName, mixerValue);
            
            DataSaver.SaveMusicVol(MusicVol);
        }


        public void SetSfxVolume(float volume)
        {
            SfxVol = Mathf.Clamp01(volume);
            var mixerValue = ConvertVolumeToMixerValue(SfxVol);
            _mixer.SetFloat(sfxVolumeParameterName, mixerValue);

            DataSaver.SaveSoundVol(SfxVol);
        }


        /// <summary>
        /// Maps 0..1 linearly onto -40..20. For example, 0.5 gives Lerp(-40, 20, 0.5) = -10 and 1
        /// gives 20, while any value at or below 0.001 is pinned to -40.
        /// </summary>
        private float ConvertVolumeToMixerValue(float normalizedVolume)
        {
            if (normalizedVolume <= 0.001f)
                return MUTE_VOLUME;
            
            return Mathf.Lerp(MUTE_VOLUME, MAX_VOLUME, normalizedVolume);
        }
    }
}
