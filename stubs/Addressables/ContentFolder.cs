// Stand-in for the Addressables build: assets come from the game's Content/ folder and its catalog.json outlines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.AddressableAssets
{
    public static class ContentFolder
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Content");

        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<Type, ScriptableObject> Assets = new Dictionary<Type, ScriptableObject>();
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        private static JObject _catalog;

        static ContentFolder()
        {
            EngineLoop.Resetting += () =>
            {
                Loaded.Clear();
                Assets.Clear();
                _catalog = null;
                Addressables.Reset();
            };
        }

        private static JObject Catalog => _catalog ??= JObject.Parse(File.ReadAllText(Path.Combine(Root, "catalog.json")));

        /// <summary>Loads the asset at this address: a file as a TextAsset, blank art, or a placeholder prefab.</summary>
        public static object Load(string address, Type type)
        {
            if (string.IsNullOrEmpty(address)) throw new ArgumentException("empty key");
            // Text assets load from any file path under Content/ without a catalog entry, whereas
            // Addressables loads only addresses in the built catalog.
            if (type == typeof(TextAsset))
                return Loaded.TryGetValue(address, out Object text) ? text
                    : Loaded[address] = new TextAsset(File.ReadAllText(Path.Combine(Root, address))) { name = Path.GetFileNameWithoutExtension(address) };
            JToken entry = Catalog[address] ?? throw new KeyNotFoundException($"'{address}' is not in the catalog");
            if (!Loaded.TryGetValue(address, out Object asset))
            {
                asset = entry.Type == JTokenType.String
                    ? (Object)Activator.CreateInstance(FindType(entry.ToString()), true)
                    : BuildPrefab(address, (JObject)entry);
                asset.name = Path.GetFileNameWithoutExtension(address);
                Loaded[address] = asset;
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type))
                return prefab.GetComponent(type) ?? throw new InvalidCastException($"'{address}' has no {type.Name}");
            return type.IsInstanceOfType(asset) ? asset : throw new InvalidCastException($"'{address}' is no {type.Name}");
        }

        /// <summary>The project's asset of this type: Content/TypeName.json, else a blank instance.</summary>
        public static ScriptableObject LoadAsset(Type type)
        {
            if (Assets.TryGetValue(type, out ScriptableObject asset)) return asset;
            asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            Assets[type] = asset;
            SerializedDefaults.Fill(asset);
            string path = Path.Combine(Root, type.Name + ".json");
            if (File.Exists(path)) JsonUtility.FromJsonOverwrite(File.ReadAllText(path), asset);
            FillReferences(asset, null);
            asset.Message("Awake");
            asset.Message("OnEnable");
            return asset;
        }

        /// <summary>Fills an object's unset settings assets, as the host does for the installers.</summary>
        public static void FillAssets(object owner) => FillReferences(owner, null);

        private static GameObject BuildPrefab(string address, JObject outline)
        {
            var root = new GameObject(Path.GetFileNameWithoutExtension(address), EngineLoop.PrefabStorage);
            var links = new List<Action<Transform>>();
            Build(root, outline, links);
            links.ForEach(link => link(root.transform));
            foreach (Component component in root.GetComponentsInChildren<Component>(true).ToList())
                FillReferences(component, component.transform);
            return root;
        }

        private static void Build(GameObject target, JObject outline, List<Action<Transform>> links)
        {
            foreach (JToken name in outline["components"] ?? new JArray())
                target.AddComponent(FindType(name.ToString()));
            // A prefab's own serialized values: "values": {"ComponentType": {"Field": value}}.
            foreach (JProperty values in (outline["values"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                JsonUtility.FromJsonOverwrite(values.Value.ToString(), target.GetComponent(FindType(values.Name)));
            // A reference to another object of the prefab: "links": {"ComponentType": {"Field": "path from the root"}}.
            foreach (JProperty owner in (outline["links"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            foreach (JProperty link in ((JObject)owner.Value).Properties())
            {
                Component component = target.GetComponent(FindType(owner.Name));
                FieldInfo field = Cloner.SerializedFields(component.GetType()).First(f => f.Name == link.Name);
                links.Add(root => field.SetValue(component, root.Find(link.Value.ToString()).GetComponent(field.FieldType)));
            }
            if (outline["tag"] != null)
                target.tag = outline["tag"].ToString();
            if (outline["size"] is JArray size)
                target.AddComponent<RectTransform>().sizeDelta = new Vector2((float)size[0], (float)size[1]);
            if (outline["position"] is JArray p)
                target.transform.localPosition = new Vector3((float)p[0], (float)p[1], p.Count > 2 ? (float)p[2] : 0f);
            foreach (JObject child in (outline["children"] ?? new JArray()).Cast<JObject>())
                Build(new GameObject(child["name"].ToString(), target.transform), child, links);
            if (outline["active"]?.Value<bool>() == false) target.SetActive(false);
        }

        private static Type FindType(string name)
        {
            if (Types.TryGetValue(name, out Type found)) return found;
            found = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => t.Name == name || t.FullName == name)
                ?? throw new TypeLoadException($"No type '{name}'");
            return Types[name] = found;
        }

        private static void FillReferences(object owner, Transform place)
        {
            if (owner.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo field in Cloner.SerializedFields(owner.GetType()))
            {
                object value = field.GetValue(owner);
                Type type = field.FieldType;
                if (value is Object obj ? obj : value is ICollection list ? list.Count > 0 : value != null) continue;
                Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null && typeof(Component).IsAssignableFrom(element) && place != null)
                {
                    Component[] below = place.Children.SelectMany(c => c.gameObject.GetComponentsInChildren<Component>(true)).Where(element.IsInstanceOfType).ToArray();
                    Array array = Array.CreateInstance(element, below.Length);
                    Array.Copy(below, array, below.Length);
                    field.SetValue(owner, type.IsArray ? array : Activator.CreateInstance(type, array));
                }
                else if ((type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && place != null)
                    field.SetValue(owner, FindOrAdd(place, field.Name, type, Cloner.SerializedFields(owner.GetType()).Select(f => Simple(f.Name)).ToList()));
                else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                    field.SetValue(owner, LoadAsset(type));
                else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsAbstract)
                    field.SetValue(owner, Activator.CreateInstance(type, true) is Object art ? Named(art, field.Name) : null);
            }
        }

        private static Object Named(Object art, string name)
        {
            art.name = name;
            return art;
        }

        /// <summary>A named child, else the owner's own object or below it (not an object named for another field), else a new child.</summary>
        private static Object FindOrAdd(Transform place, string fieldName, Type type, List<string> fieldNames)
        {
            string wanted = Simple(fieldName);
            Transform named = place.SelfAndDescendants().Skip(1).FirstOrDefault(t => Simple(t.name) == wanted);
            if (type == typeof(GameObject))
                return named ? named.gameObject : new GameObject(fieldName.TrimStart('_'), place).gameObject;
            Component found = named ? named.GetComponent(type) : null;
            found ??= place.GetComponent(type) ?? place.gameObject.GetComponentsInChildren<Component>(true)
                .FirstOrDefault(c => type.IsInstanceOfType(c) && !fieldNames.Contains(Simple(c.name)));
            if (found) return found;
            Type concrete = type.IsAbstract ? FindConcrete(type) : type;
            if (concrete == null) return null;
            GameObject child = named ? named.gameObject : new GameObject(fieldName.TrimStart('_'), place);
            Component added = child.AddComponent(concrete);
            foreach (Component component in child.GetComponents<Component>())
                FillReferences(component, child.transform);
            return added;
        }

        private static Type FindConcrete(Type type)
            => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);

        private static string Simple(string name) => name.Replace("_", "").ToLowerInvariant();

        /// <summary>A settings asset names a text file of Content/ by its path, for a TextAsset reference.</summary>
        public sealed class TextAssetByPath : Newtonsoft.Json.JsonConverter<TextAsset>
        {
            public override TextAsset ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, TextAsset existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
                => reader.Value is string path ? (TextAsset)Load(path, typeof(TextAsset)) : existingValue;

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, TextAsset value, Newtonsoft.Json.JsonSerializer serializer)
                => writer.WriteValue(value?.name);
        }
    }
}
