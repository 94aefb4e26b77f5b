using UnityEngine;

namespace Saver
{
    /// <summary>
    /// Thin wrappers over PlayerPrefs; each save call flushes to disk immediately.
    /// </summary>
    public static class PlayerPrefsManager
    {
        /// <summary>
        /// Removes every PlayerPrefs key, not only those written through this class.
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

        /// <summary>
        /// The value parameter is an int, so only whole numbers can be stored even though it is
        /// written as a float.
        /// </summary>
        public static void SaveFloat(string key, int value)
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
