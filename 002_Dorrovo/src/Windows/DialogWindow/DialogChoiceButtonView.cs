/*
 * Drives one reusable choice button. Setup stores a callback, sets the label and shows the object.
 * Hide clears the callback and listeners and hides it, so one instance can serve many choices.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.DialogWindow
{
    public sealed class DialogChoiceButtonView : MonoBehaviour
    {
        public TMP_Text Label;
        public Button Button;

        private Action _onClick;
        
        public void Setup(string text, Action onClick)
        {
            _onClick = onClick;
            Label.text = text;
            // Clearing listeners first keeps a second Setup call from adding OnClicked twice and
            // firing once per registration.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(OnClicked);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Button.onClick.RemoveAllListeners();
            _onClick = null;
            gameObject.SetActive(false);
        }

        private void OnClicked()
        {
            // After Hide the callback is null, so a click that still arrives does nothing.
            _onClick?.Invoke();
        }
    }
}
