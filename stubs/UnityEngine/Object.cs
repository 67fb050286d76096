// Stand-in for the Unity engine's Object, ScriptableObject and their lifetime rules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        internal static readonly List<Object> Live = new List<Object>();
        private readonly int _id = ++_nextId;
        private string _name;
        internal bool Destroyed;

        /// <summary>Raised once when this object is destroyed.</summary>
        public event Action OnDestroyed;

        public Object()
        {
            Live.Add(this);
        }

        public virtual string name
        {
            get => _name ?? "";
            set => _name = value;
        }

        public int GetInstanceID() => _id;
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>
        /// The delay argument is ignored in this stub, so the object is only queued and goes at the
        /// next flush, unlike Unity, which destroys it once that many seconds have passed; an
        /// object already queued is not queued twice.
        /// </summary>
        public static void Destroy(Object obj, float delay)
        {
            if (!obj || EngineLoop.PendingDestroy.Contains(obj)) return;
            EngineLoop.PendingDestroy.Add(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so any live object is destroyed at once,
        /// unlike Unity, which refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj) obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.DontDestroy = true;
        }

        internal static void FlushDestroyed()
        {
            while (EngineLoop.PendingDestroy.Count > 0)
            {
                Object[] pending = EngineLoop.PendingDestroy.ToArray();
                EngineLoop.PendingDestroy.Clear();
                foreach (Object obj in pending)
                    if (obj) obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            if (Destroyed) return;
            Destroyed = true;
            Live.Remove(this);
            Action handler = OnDestroyed;
            OnDestroyed = null;
            handler?.Invoke();
        }

        internal static void ResetAll()
        {
            foreach (Object obj in Live) obj.Destroyed = true;
            Live.Clear();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneObject(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)CloneObject(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)CloneObject(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)CloneObject(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => CloneObject(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => CloneObject(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => CloneObject(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => CloneObject(original, parent, true, position, rotation);

        private static Object CloneObject(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return Cloner.CloneGameObject(go, parent, worldSpace, position, rotation);
            if (original is Component component)
            {
                GameObject copy = Cloner.CloneGameObject(component.gameObject, parent, worldSpace, position, rotation);
                return Cloner.Counterpart(component.gameObject, copy, component);
            }
            Object clone = Cloner.CloneAsset(original);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
            => Live.OfType<T>().Where(o => o && (o is not Component c || c.gameObject.activeInHierarchy) && (o is not GameObject g || g.activeInHierarchy)).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedDefaults.Fill(instance);
            instance.Message("Awake");
            instance.Message("OnEnable");
            return instance;
        }

        internal void Message(string method) => MessageCache.Invoke(this, method);
    }
}
