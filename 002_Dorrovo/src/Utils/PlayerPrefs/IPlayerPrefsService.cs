/*
 * Key-value preference store with a configurable prefix, typed getters and setters for string,
 * int, float and bool, and key checks and deletion.
 */
namespace Dorrovo.Utils.PlayerPrefs
{
    public interface IPlayerPrefsService
    {
        void SetupPrefix(string prefix);
        string GetPrefix();
        void SetString(string key, string data);
        void SetInt(string key, int data);
        void SetFloat(string key, float data);
        /// <summary>
        /// Each getter takes a fallback value, which defaults to an empty string, false, 0 or 0f
        /// unless the caller passes one.
        /// </summary>
        string GetString(string key, string defaultValue = "");
        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool data);
        int GetInt(string key, int defaultValue = 0);
        float GetFloat(string key, float defaultValue = 0);
        bool HasKey(string key);
        void DeleteKey(string key);
        void DeleteAll();
    }
}
