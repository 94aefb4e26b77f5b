/*
 * Serializable record of all persisted settings and progress, stored with BinaryFormatter in one
 * file under Application.persistentDataPath. Loading never throws to callers: a missing file, an
 * unreadable stream or an unexpected type all yield a new instance with the field defaults below.
 * Saving logs failures instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Saver
{
    [Serializable]
    public class Saves
    {
        public int EnterGameCount;

        public int TutorialIndex;

        public int MoneyCount;
        
        public bool AdsFree;
        
        public bool SoundMute;

        public bool MusicMute;
        
        /// <summary>
        /// These initial values apply to every new instance, which is also what load failures and
        /// DataSaver.ClearSettings hand out.
        /// </summary>
        public float MusicVol = 0.5f;
        
        public float SoundVol = 0.5f;

        public float CamSens = 1f;

        public float Time = 0.25f;

        public void SaveGame()
        {
            string path = GetSavePath();
            
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // FileMode.Create truncates an existing file, so each save replaces the whole
                // previous contents.
                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    formatter.Serialize(stream, this);
                }
                Debug.Log($"Игра успешно сохранена в {path}");
            }
            catch (Exception e)
            {
                Debug.LogError($"Ошибка при сохранении игры: {e.Message}");
            }
        }

        public static Saves LoadGame()
        {
            string path = GetSavePath();
            
            if (!File.Exists(path))
            {
                Debug.Log("Файл сохранения не найден. Создание новых сохранений.");
                return new Saves();
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder is set before Deserialize, so the stream can only resolve to Saves.
                formatter.Binder = new SavesBinder();
                
                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    Saves loadedData = (Saves)formatter.Deserialize(stream);
                    Debug.Log($"Игра успешно загружена из {path}");
                    return loadedData;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Ошибка при загрузке игры: {e.Message}");
                return new Saves();
            }
        }
        
        private static string GetSavePath()
        {
            return Path.Combine(Application.persistentDataPath, "gamedata.save");
        }
        
        /// <summary>
        /// Only removes the file. An instance already loaded stays in memory and is written back on
        /// the next save.
        /// </summary>
        public static void DeleteSave()
        {
            string path = GetSavePath();
            if (File.Exists(path))
            {
                File.Delete(path);
                Debug.Log("Сохранение удалено");
            }
        }

        private sealed class SavesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matches on the full type name and ignores the assembly name. Any other type
                // throws SerializationException, which LoadGame catches and turns into a fresh
                // Saves.
                if (typeName == typeof(Saves).FullName) return typeof(Saves);
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
        }
    }
}
