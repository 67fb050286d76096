/*
 * Each getter returns the default passed in and each setter does nothing, so cheat values never
 * persist and start from their defaults every session.
 */
namespace Dorrovo.Cheats.Core
{
    public static class SafeEditorPrefs
    {
        public static bool GetBool(string key, bool defaultValue) => defaultValue;
        public static void SetBool(string key, bool value) { }

        public static int GetInt(string key, int defaultValue) => defaultValue;
        public static void SetInt(string key, int value) { }

        public static string GetString(string key, string defaultValue) => defaultValue;
        public static void SetString(string key, string value) { }
    }
}
