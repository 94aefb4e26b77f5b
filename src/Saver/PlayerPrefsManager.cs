/*
 * Thin wrappers over Unity PlayerPrefs for strings, ints and floats. Every save call is followed
 * by PlayerPrefs.Save, which writes pending prefs to storage at once. Loads return the given
 * default when the key is absent.
 */
using UnityEngine;

namespace Saver
{
    public static class PlayerPrefsManager
    {
        /// <summary>
        /// Deletes every key in PlayerPrefs, not only the ones written through this class.
        /// </summary>
        public static void ClearPrefs() => PlayerPrefs.DeleteAll();
        
        #region String

        public static void SaveString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static string LoadString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        #endregion
        
        #region int

        public static void SaveInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static int LoadInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        #endregion
        
        #region float

        public static void SaveFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public static float LoadFloat(string key, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        #endregion
    }
}
