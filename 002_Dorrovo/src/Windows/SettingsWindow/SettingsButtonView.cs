/*
 * A clickable labelled button. Setup sets the text and stores one callback that a pointer click
 * invokes. A later Setup replaces the callback, and clicks before Setup do nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dorrovo.Windows.SettingsWindow
{
    public sealed class SettingsButtonView : MonoBehaviour, IPointerClickHandler
    {
        public TMP_Text Label;
        public Image Background;

        private Action _onClick;

        public void Setup(string text, Action onClick)
        {
            _onClick = onClick;
            Label.text = text;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick?.Invoke();
        }
    }
}
