// Stand-in for the Unity engine's serialization as Instantiate and asset loading use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Copies a hierarchy's serialized fields, remapping references inside it to the copy.</summary>
    internal static class Cloner
    {
        public static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component source && source is not Transform)
                    CopyFields(source, pair.Value, map);
            Transform t = copy.transform;
            t.SetParentRaw(parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (worldSpace && parent != null)
            {
                t.position = original.transform.position;
                t.rotation = original.transform.rotation;
            }
            foreach (Transform node in t.SelfAndDescendants())
                foreach (Component component in node.gameObject.Components)
                    if (component is MonoBehaviour behaviour) behaviour.Register();
            if (copy.activeInHierarchy) t.ActivateTree();
            return copy;
        }

        public static Component Counterpart(GameObject original, GameObject copy, Component component)
        {
            Transform path = component.transform;
            var indices = new Stack<int>();
            for (Transform t = path; t != original.transform; t = t.parent) indices.Push(t.GetSiblingIndex());
            Transform target = copy.transform;
            foreach (int index in indices) target = target.GetChild(index);
            int nth = component.gameObject.Components.IndexOf(component);
            return target.gameObject.Components[nth];
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.tag = original.tag;
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            Transform source = original.transform;
            foreach (Component component in original.Components.Skip(1))
            {
                Component clone = component is RectTransform && copy.Components[0] is not RectTransform
                    ? copy.AddComponentInternal(typeof(RectTransform), false)
                    : component is RectTransform ? copy.Components[0] : copy.AddComponentInternal(component.GetType(), false);
                map[component] = clone;
                if (component is Behaviour b) ((Behaviour)clone).SetEnabledRaw(b.enabled);
            }
            if (source is RectTransform && copy.Components[0] is not RectTransform)
                copy.AddComponentInternal(typeof(RectTransform), false);
            Transform target = copy.transform;
            map[source] = target;
            target.localPosition = source.localPosition;
            target.localRotation = source.localRotation;
            target.localScale = source.localScale;
            if (source is RectTransform rs && target is RectTransform rt)
            {
                rt.sizeDelta = rs.sizeDelta;
                rt.anchorMin = rs.anchorMin;
                rt.anchorMax = rs.anchorMax;
                rt.pivot = rs.pivot;
            }
            foreach (Transform child in source.Children)
                CopyTree(child.gameObject, map).transform.SetParentRaw(target);
            return copy;
        }

        public static Object CloneAsset(Object original)
        {
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, clone, new Dictionary<Object, Object>());
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string: return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            // Here a field holding an instance of a class not marked [Serializable] passes the
            // same reference to the copy. Unity does not serialize such a value, so its clone
            // keeps whatever that field's own initializer gives.
            if (type.IsPrimitive || type.IsEnum || !type.IsSerializable || type.IsGenericType) return value;
            // The copy is made of the value's runtime type. Without [SerializeReference], Unity
            // stores the value as the field's declared type, so a subclass instance comes back as
            // the base class.
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            if (!type.IsValueType) CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>Public fields and [SerializeField] ones of the game; every field of the stand-ins' own components.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly && t.Assembly != stubs || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (t.Assembly == stubs && t != typeof(Behaviour) || field.IsPublic
                        || field.IsDefined(typeof(SerializeField)) || field.IsDefined(typeof(SerializeReference)))
                        yield return field;
                }
            }
        }
    }

    /// <summary>Unity never leaves a serialized array, list or serializable class null.</summary>
    internal static class SerializedDefaults
    {
        public static void Fill(object target, int depth = 0)
        {
            // Here nested serializable classes are filled only down to depth 4. Unity's serializer
            // goes on to its depth limit of 10.
            if (depth > 4 || target.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo field in Cloner.SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null || field.IsDefined(typeof(SerializeReference))) continue;
                Type type = field.FieldType;
                if (type.IsArray)
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(target, Activator.CreateInstance(type));
                else if (type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
                         && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(type);
                    Fill(value, depth + 1);
                    field.SetValue(target, value);
                }
                else if (type == typeof(string))
                    field.SetValue(target, "");
            }
        }
    }
}
