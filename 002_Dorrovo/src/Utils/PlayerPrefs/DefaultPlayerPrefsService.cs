/*
 * Wraps Unity's PlayerPrefs and prepends a settable prefix to every key, so different prefixes
 * keep separate key spaces on one device. Booleans are stored as int 1 or 0. Until SetupPrefix is
 * called the prefix is empty and keys pass through unchanged.
 */
using UnityEngine;

namespace Dorrovo.Utils.PlayerPrefs
{
    public sealed class DefaultPlayerPrefsService : IPlayerPrefsService
    {
        private string _prefix = string.Empty;

        public void SetupPrefix(string prefix)
        {
            _prefix = prefix;
        }

        public string GetPrefix()
        {
            return _prefix;
        }

        public void SetString(string key, string data)
        {
            UnityEngine.PlayerPrefs.SetString(PrefixKey(key), data);
        }

        public void SetInt(string key, int data)
        {
            UnityEngine.PlayerPrefs.SetInt(PrefixKey(key), data);
        }

        public void SetFloat(string key, float data)
        {
            UnityEngine.PlayerPrefs.SetFloat(PrefixKey(key), data);
        }

        public string GetString(string key, string defaultValue = "")
        {
            return UnityEngine.PlayerPrefs.GetString(PrefixKey(key), defaultValue);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            // Any stored int other than 1 reads as false; for example 2 gives false.
            return UnityEngine.PlayerPrefs.GetInt(PrefixKey(key), defaultValue ? 1 : 0) == 1;
        }

        public void SetBool(string key, bool data)
        {
            UnityEngine.PlayerPrefs.SetInt(PrefixKey(key), data ? 1 : 0);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return UnityEngine.PlayerPrefs.GetInt(PrefixKey(key), defaultValue);
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            return UnityEngine.PlayerPrefs.GetFloat(PrefixKey(key), defaultValue);
        }

        public bool HasKey(string key)
        {
            return UnityEngine.PlayerPrefs.HasKey(PrefixKey(key));
        }

        public void DeleteKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(PrefixKey(key));
        }

        public void DeleteAll()
        {
            // The prefix plays no part here: every PlayerPrefs key is cleared, including keys
            // under other prefixes.
            UnityEngine.PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// No separator is added: prefix "Game" with key "Save 1" gives "GameSave 1".
        /// </summary>
        private string PrefixKey(string key)
        {
            return _prefix + key;
        }
    }
}
