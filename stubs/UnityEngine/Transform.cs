// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy with local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> Children = new List<Transform>();
        [NonSerialized] private Transform _parent;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Div(local.x, scale.x), Div(local.y, scale.y), Div(local.z, scale.z));
        }
        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive) ActivateTree();
            else if (wasActive && !isActive) DeactivateTree();
        }

        internal void SetParentRaw(Transform parent)
        {
            _parent?.Children.Remove(this);
            _parent = parent;
            parent?.Children.Add(this);
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            Transform oldParent = old._parent;
            if (oldParent != null)
            {
                int index = oldParent.Children.IndexOf(old);
                oldParent.Children[index] = this;
                _parent = oldParent;
            }
            foreach (Transform child in old.Children)
            {
                child._parent = this;
                Children.Add(child);
            }
            old.Children.Clear();
        }

        /// <summary>
        /// A transform with no parent gives 0 in this stub, unlike Unity, which gives its index
        /// among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => _parent?.Children.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.Children.Remove(this);
            _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in Children.ToArray())
                foreach (Transform t in child.SelfAndDescendants())
                    yield return t;
        }

        /// <summary>Active in the hierarchy; a loaded prefab counts by its own flags, though it lies under the inactive prefab storage.</summary>
        private bool ActiveForSearch => gameObject.activeSelf && (parent == null || parent == EngineLoop.PrefabStorage || parent.ActiveForSearch);

        internal void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !ActiveForSearch) return;
            result.AddRange(gameObject.GetComponents<T>());
            foreach (Transform child in Children.ToArray())
                child.Collect(result, includeInactive);
        }

        internal void ActivateTree()
        {
            if (!gameObject.activeSelf) return;
            foreach (Component component in gameObject.Components.ToArray())
                if (component is Behaviour behaviour && behaviour && gameObject.activeInHierarchy)
                    behaviour.Activate();
            foreach (Transform child in Children.ToArray())
                child.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Transform child in Children.ToArray())
                if (child.gameObject.activeSelf) child.DeactivateTree();
            foreach (Component component in gameObject.Components.ToArray())
                if (component is Behaviour behaviour && behaviour)
                    behaviour.Disable();
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This maps straight onto localPosition x and y in this stub, unlike Unity, where the
        /// anchored position is measured from the anchor reference point and so depends on the
        /// anchors, the pivot and the parent's rect.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These offsets are plain values in this stub that affect nothing else, unlike Unity,
        /// where they are derived from the anchors, sizeDelta and pivot, and setting them changes
        /// those values.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone in this stub, unlike Unity, where the
        /// size also grows by the anchor spread times the parent's size. For example, a 100 by 100
        /// size with the default 0.5 pivot gives a rect from -50,-50 that is 100 by 100.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
