/*
 * A MonoBehaviour view for dialogue that reads all its display state from a DialogWindowModel.
 * Setup gives the model the window's settings, so the model can build its typewriter, and connects
 * the advance button. From then on, each frame ticks the model and copies speaker name, text,
 * visible-character count and cursor state into the UI. The advance button and the Space key both
 * lead to the model's OnAdvanceClicked. Showing and hiding play the assigned feedback players and
 * return their tasks to WindowCore.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Dorrovo.Windows.DialogWindow
{
    public sealed class DialogWindow : WindowCore
    {
        public const string NAME = "Dialog";

        public MMF_Player ShowFeedback;
        public MMF_Player HideFeedback;
        public DialogWindowSettings Settings;
        
        public Image Background;
        public TMP_Text SpeakerNameLabel;
        public TMP_Text DialogText;
        public GameObject CursorObject;
        public Button AdvanceButton;
        public DialogChoiceButtonView[] ChoiceButtons;
        public GameObject ChoicesRoot;

        private DialogWindowModel _model;

        public override string WindowName => NAME;

        public void Setup(DialogWindowModel model)
        {
            _model = model;
            // Init builds the model's typewriter, which Tick, SetupLine and the getters all use,
            // so it must run before the first Update.
            _model.Init(Settings);
            AdvanceButton.onClick.AddListener(OnAdvanceClicked);
            ChoicesRoot.SetActive(false);
        }

        private void OnDestroy()
        {
            AdvanceButton.onClick.RemoveListener(OnAdvanceClicked);
        }

        private void Update()
        {
            // Until Setup assigns a model, Update does nothing, so a window that exists but is not
            // set up stays idle.
            if (_model == null)
                return;

            // The model is ticked before the view reads it, so the UI shows this frame's typing
            // progress.
            _model.Tick(Time.deltaTime);
            UpdateView();

            // Keyboard.current is null when no keyboard is connected, hence the check.
            if (Keyboard.current != null && Keyboard.current.spaceKey.wasPressedThisFrame)
                OnAdvanceClicked();
        }

        private void UpdateView()
        {
            SpeakerNameLabel.text = _model.SpeakerName;
            DialogText.text = _model.GetDisplayText();
            // The full text is assigned and only the first N characters are revealed, so typing
            // does not change the text string every frame.
            DialogText.maxVisibleCharacters = _model.GetVisibleCharacterCount();
            CursorObject.SetActive(_model.IsCursorVisible);
        }

        protected override UniTask OnShowingAsync()
        {
            return ShowFeedback.PlayFeedbacksAsync();
        }

        protected override UniTask OnHidingAsync()
        {
            return HideFeedback.PlayFeedbacksAsync();
        }

        private void OnAdvanceClicked()
        {
            _model.OnAdvanceClicked();
        }
    }
}
