// Stand-in for Unity's uGUI (UnityEngine.UI): Graphic and Image. Nothing is drawn; the state is kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private Sprite _sprite;
        private float _fillAmount = 1f;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        /// <summary>Kept within 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }
}
