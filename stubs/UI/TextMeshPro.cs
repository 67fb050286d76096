// Stand-in for TextMeshPro (TMPro): the text and its display settings are kept; nothing is drawn.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";
        private int _maxVisibleCharacters = 99999;

        public virtual string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        /// <summary>How many characters (rich-text tags not counted) are shown; the typewriter effect.</summary>
        public int maxVisibleCharacters
        {
            get => _maxVisibleCharacters;
            set => _maxVisibleCharacters = value;
        }

        /// <summary>The text with its rich-text tags (&lt;...&gt;) removed.</summary>
        public string GetParsedText()
        {
            var result = new StringBuilder(_text.Length);
            for (int i = 0; i < _text.Length; i++)
            {
                if (_text[i] == '<')
                {
                    int close = _text.IndexOf('>', i + 1);
                    if (close > i + 1)
                    {
                        i = close;
                        continue;
                    }
                }
                result.Append(_text[i]);
            }
            return result.ToString();
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
