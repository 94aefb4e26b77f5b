/*
 * Plain data holders: two serializable records that pair an audio clip with settings for the
 * inspector, and WinData, a value type that bundles end-of-run counters and a time for
 * OnWinDataShow.
 */
using Enums;
using UnityEngine;

namespace Data
{
    [System.Serializable]
    public class Sound
    {
        public AudioSoundKey Key;
        public AudioClip Ref;
        public bool IsMusic;
        public bool OnlyRus;
        public float Volume = 1;
    }
    
    [System.Serializable]
    public class SoundPair
    {
        public AudioClip clip;
        /// <summary>
        /// Defaults to 2 on a new instance.
        /// </summary>
        public float length = 2f;
    }

    public struct WinData
    {
        public int CountDeath;
        public int CountLives;
        public int CountDestroyWalls;
        public int CountDestroyEnemy;
        public float Time;

        public WinData(int countDeath, int countLives, int countDestroyWalls, int countDestroyEnemy, float time)
        {
            CountDeath = countDeath;
            CountLives = countLives;
            CountDestroyWalls = countDestroyWalls;
            CountDestroyEnemy = countDestroyEnemy;
            Time = time;
        }
    }
}
