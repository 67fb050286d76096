// Stand-in for Unity's uGUI (UnityEngine.UI): ScrollRect. The normalized position is kept and the content moved to match.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private RectTransform _content;
        private RectTransform _viewport;
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        /// <summary>The first child when none is set: a placeholder prefab names no content.</summary>
        public RectTransform content
        {
            get => _content ? _content : transform.childCount > 0 ? transform.GetChild(0) as RectTransform : null;
            set => _content = value;
        }

        /// <summary>The scroll rect's own RectTransform when none is set, as in Unity.</summary>
        public RectTransform viewport
        {
            get => _viewport ? _viewport : transform as RectTransform;
            set => _viewport = value;
        }

        /// <summary>0 is the left edge, 1 the right.</summary>
        public float horizontalNormalizedPosition
        {
            get => _normalizedPosition.x;
            set => SetNormalizedPosition(new Vector2(value, _normalizedPosition.y));
        }

        /// <summary>1 is the top of the content, 0 the bottom.</summary>
        public float verticalNormalizedPosition
        {
            get => _normalizedPosition.y;
            set => SetNormalizedPosition(new Vector2(_normalizedPosition.x, value));
        }

        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set => SetNormalizedPosition(value);
        }

        private void SetNormalizedPosition(Vector2 position)
        {
            _normalizedPosition = position;
            RectTransform content = this.content;
            if (!content) return;
            RectTransform view = viewport;
            Vector2 viewSize = view ? view.rect.size : Vector2.zero;
            float hiddenWidth = Mathf.Max(0f, content.rect.width - viewSize.x);
            float hiddenHeight = Mathf.Max(0f, content.rect.height - viewSize.y);
            // The content moves left as x grows and up as y falls (y = 1 shows its top).
            content.anchoredPosition = new Vector2(-position.x * hiddenWidth, (1f - position.y) * hiddenHeight);
        }
    }
}
