// Stand-in for the Unity engine's PlayerPrefs and JsonUtility: prefs in memory, kept in a JSON file when the host names one.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>The file the prefs are kept in, when the host names one.</summary>
        public static string FilePath { get; private set; }

        public static void UseFile(string path)
        {
            FilePath = path;
            _values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                : new Dictionary<string, object>();
        }

        public static bool HasKey(string key) => _values.ContainsKey(key);
        /// <summary>
        /// Each of these writes the whole file at once whenever a file is named, unlike Unity,
        /// which writes prefs to disk only on Save or when the application quits.
        /// </summary>
        public static void DeleteKey(string key) { _values.Remove(key); Save(); }
        public static void DeleteAll() { _values.Clear(); Save(); }
        public static void SetInt(string key, int value) { _values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { _values[key] = value; Save(); }
        public static void SetString(string key, string value) { _values[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out object v) && v is long or int ? System.Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => _values.TryGetValue(key, out object v) && v is double or float ? System.Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void Save()
        {
            if (FilePath != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }

        internal static void Reset()
        {
            FilePath = null;
            _values = new Dictionary<string, object>();
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ContractResolver = new UnityContractResolver(),
            Converters = { new AddressableAssets.ContentFolder.TextAssetByPath() },
        };

        public static string ToJson(object obj, bool prettyPrint = false)
            => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
            => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
    }

    /// <summary>Reads and writes the fields Unity serializes: public ones and [SerializeField] ones.</summary>
    public sealed class UnityContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override List<System.Reflection.MemberInfo> GetSerializableMembers(System.Type objectType)
            => new List<System.Reflection.MemberInfo>(Cloner.SerializedFields(objectType));

        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
        {
            Newtonsoft.Json.Serialization.JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }
    }
}
