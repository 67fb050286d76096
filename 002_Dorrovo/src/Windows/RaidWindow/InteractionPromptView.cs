/*
 * Each OnUpdate call asks the stored model for an interaction prompt and shows or hides the prompt
 * to match; Setup must run first, because OnUpdate reads the model it stores.
 */
using TMPro;
using UnityEngine;

namespace Dorrovo.Windows.RaidWindow
{
    public sealed class InteractionPromptView : MonoBehaviour
    {
        public GameObject Root;
        public TMP_Text ActionText;

        RaidWindowModel _model;

        public void Setup(RaidWindowModel model)
        {
            _model = model;
            // Starts hidden, so nothing shows until an OnUpdate call finds a prompt.
            Hide();
        }

        public void OnUpdate()
        {
            // The early return keeps Hide from undoing Show in the same call.
            if (_model.TryGetInteractionPrompt(out var displayName, out var actionDescription))
            {
                Show(displayName, actionDescription);
                return;
            }

            Hide();
        }

        void Show(string displayName, string actionDescription)
        {
            Root.SetActive(true);
            ActionText.text = actionDescription;
        }

        void Hide()
        {
            Root.SetActive(false);
        }
    }
}
