// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour, with their messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> Components = new List<Component>();
        [NonSerialized] internal bool DontDestroy;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform), false);
            foreach (Type type in components)
                AddComponent(type);
        }

        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform), false);
            transform.SetParent(parent, false);
        }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws when a tag is set that
        /// is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This stub always gives the default Scene value, unlike Unity, which gives the scene the
        /// object belongs to.
        /// </summary>
        public SceneManagement.Scene scene => default;

        /// <summary>
        /// This is a plain string compare, so an undefined tag just gives false here, while Unity
        /// logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string other) => tag == other;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) transform.ActivateTree();
            else if (wasActive && !isActive) transform.DeactivateTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type required in require.Types)
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            return AddComponentInternal(type, true);
        }

        internal Component AddComponentInternal(Type type, bool awake)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            SerializedDefaults.Fill(component);
            if (type == typeof(RectTransform) && Components.Count > 0 && Components[0] is not RectTransform)
            {
                // A UI object: its Transform becomes a RectTransform, as Unity does.
                var old = (Transform)Components[0];
                ((Transform)component).TakeOver(old);
                Components[0] = component;
                return component;
            }
            Components.Add(component);
            if (awake && component is MonoBehaviour behaviour)
                behaviour.Register();
            if (awake && component is Behaviour b && activeInHierarchy)
                b.Activate();
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => Components.Where(c => c).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren<Component>(includeInactive).FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            transform.Collect(result, includeInactive);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component component in Components.ToArray())
                if (component is MonoBehaviour behaviour && behaviour)
                    received |= MessageCache.Invoke(behaviour, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>
        /// This compares the whole name only, so a parent name, a slash and a child name never
        /// match here, while Unity's Find follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
            => FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);

        internal override void DestroyNow()
        {
            if (Destroyed) return;
            if (activeInHierarchy) transform.DeactivateTree();
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component component in Components.ToArray().Reverse())
                component.DestroyComponent();
            transform.SetParentRaw(null);
            MarkDestroyed();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        [NonSerialized] private GameObject _gameObject;

        internal void Attach(GameObject owner) => _gameObject = owner;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name ?? ""; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string other) => gameObject.CompareTag(other);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);

        internal override void DestroyNow()
        {
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component.");
                return;
            }
            DestroyComponent();
            gameObject.Components.Remove(this);
        }

        internal virtual void DestroyComponent() => MarkDestroyed();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        [NonSerialized] internal bool Awoken;
        [NonSerialized] internal bool IsEnabledActive;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!Awoken || !gameObject.activeInHierarchy) return;
                if (value) Enable();
                else Disable();
            }
        }

        internal void SetEnabledRaw(bool value) => _enabled = value;

        public bool isActiveAndEnabled => !Destroyed && _enabled && Awoken && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!Awoken)
            {
                Awoken = true;
                OnMessage("Awake");
            }
            if (_enabled && gameObject.activeInHierarchy && !Destroyed) Enable();
        }

        internal void Enable()
        {
            if (IsEnabledActive) return;
            IsEnabledActive = true;
            OnMessage("OnEnable");
        }

        internal void Disable()
        {
            if (!IsEnabledActive) return;
            IsEnabledActive = false;
            OnMessage("OnDisable");
        }

        internal override void DestroyComponent()
        {
            if (Destroyed) return;
            Disable();
            if (Awoken) OnMessage("OnDestroy");
            MarkDestroyed();
        }

        internal virtual void OnMessage(string method) { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool Started;

        internal void Register() => EngineLoop.Behaviours.Add(this);

        internal void RunStart()
        {
            if (Started) return;
            Started = true;
            Message("Start");
        }

        internal void Message(string method) => MessageCache.Invoke(this, method);
        internal override void OnMessage(string method) => Message(method);

        internal override void DestroyComponent()
        {
            base.DestroyComponent();
            EngineLoop.Behaviours.Remove(this);
        }


    }

    /// <summary>Finds a message method by name, the most derived first, as Unity does.</summary>
    internal static class MessageCache
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        public static bool Invoke(object target, string name, object arg = null)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { arg };
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                if (found != null) break;
            }
            return Cache[(type, name)] = found;
        }
    }
}
