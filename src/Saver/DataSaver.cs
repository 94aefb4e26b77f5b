/*
 * Static facade over one Saves instance that the rest of the game reads and writes. Other members
 * read the cached instance, so calling them before InitSave dereferences null; ClearSettings is
 * the exception, since it creates a fresh instance. Most setters change memory only. Just
 * SaveSound, SaveMusic, SaveTutorialData, ClearSettings, CheatAdd and Restart write the file, so
 * other changes persist only once one of those runs.
 */
using Zenvolio.Framework.Events;
using Main;
using UnityEngine;

namespace Saver
{
    public static class DataSaver
    {
        private static Saves _save;
        
        public static Saves Save => _save;

        public static void InitSave()
        {
            // Repeated calls keep the instance already loaded.
            if (Save == null) _save = Saves.LoadGame();
        }
        
        public static void WriteSaveData()
        {
            _save.SaveGame();            
        }

        public static void AddEnterGameCount() => Save.EnterGameCount++;

        public static int LoadEnterGameCount() => Save.EnterGameCount;

        #region Time
        
        public static void SetTime(float time) => Save.Time = time;
    
        public static float LoadTime() => Save.Time;

        public static void ClearTime() => Save.Time = 0;
        
        #endregion
        
        #region Money

        public static void SaveMoneyCount(int moneyCount) => Save.MoneyCount = moneyCount;

        public static void AddMoneyCount(int moneyCount) => SaveMoneyCount(LoadMoneyCount() + moneyCount);

        public static bool SpendMoneyCount(int moneyCount)
        {
            // Rejects any spend that would take the balance below zero and leaves the balance
            // unchanged. With 50, spending 80 returns false, while spending 50 succeeds and leaves
            // 0.
            if(LoadMoneyCount() - moneyCount < 0) return false;
            
            SaveMoneyCount(LoadMoneyCount() - moneyCount);
            return true;
        }

        public static int LoadMoneyCount() => Save.MoneyCount;

        #endregion
        
        public static void ClearSettings ()
        {
            Debug.Log("Saves Clear");
            // Replaces the cached instance with defaults and overwrites the file, so all earlier
            // values are lost.
            _save = new Saves();
            WriteSaveData();
        }

        public static void CheatAdd()
        {
            Debug.Log("CheatAdd");
            AddMoneyCount(10000);
            WriteSaveData();
        }
        
      
        public static void CamSensChange(float val) => Save.CamSens = val;

        public static float GetCamSens() => Save.CamSens;
        
        public static void Restart()
        {
            Debug.Log("Restart");
            // Resets Time to 0.25, the same value a fresh Saves starts with, and writes the file.
            Save.Time = 0.25f;
            WriteSaveData();
        }
        
        #region Sound

        public static void SaveSound(bool isActiv)
        {
            // The stored flag is the mute state, so true means muted; AudioManager passes the
            // source's mute value here.
            Save.SoundMute = isActiv;
            WriteSaveData();
        }


        public static bool LoadSound()
        {
            return Save.SoundMute;
        }

        public static void SaveSoundVol(float val) => Save.SoundVol = val;

        public static float LoadSoundVol() => Save.SoundVol;

        #endregion

        #region Music

        public static void SaveMusic(bool isActiv)
        {
            Save.MusicMute = isActiv;
            WriteSaveData();
        }

        public static bool LoadMusic()
        {
            return Save.MusicMute;
        }

        public static void SaveMusicVol(float val) => Save.MusicVol = val;

        public static float LoadMusicVol() => Save.MusicVol;

        #endregion

        #region Tutorial

        public static void SaveTutorialData(int tutorialIndex)
        {
            Save.TutorialIndex = tutorialIndex;
            WriteSaveData();
        }

        public static int LoadTutorialData() => Save.TutorialIndex;

        #endregion
    }
}
