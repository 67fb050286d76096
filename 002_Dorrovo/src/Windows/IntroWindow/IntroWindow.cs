/*
 * An intro window that types out a series of phrases. Setup stores the model, applies the text
 * color and connects the click button to the model's navigation. Update does nothing until
 * StartIntro is called. After that, each frame ticks the model, refreshes the label and begins
 * closing once the model reports it is finished.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Windows.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Dorrovo.Windows.IntroWindow
{
    public sealed class IntroWindow : WindowCore
    {
        public const string NAME = "Intro";

        public TMP_Text TextLabel;
        public IntroWindowSettings Settings;
        public Button ClickButton;

        private IntroWindowModel _model;
        private string _displayedText;
        private bool _isStarted;

        public override string WindowName => NAME;

        public void Setup(IntroWindowModel model)
        {
            _model = model;
            
            TextLabel.color = Settings.TextColor;
            ClickButton.onClick.AddListener(OnClickButtonClicked);
            // The first phrase is displayed right away, so the model must already be set up.
            UpdateView();
        }

        private void OnDestroy()
        {
            ClickButton.onClick.RemoveListener(OnClickButtonClicked);
        }
        
        private void OnClickButtonClicked()
        {
            _model.UpdateNavigation();
        }

        private void Update()
        {
            // The button is connected in Setup, so clicks before StartIntro can still complete or
            // advance phrases even though typing is not ticking.
            if (!_isStarted)
                return;
            
            _model.Tick(Time.deltaTime);
            UpdateView();

            if (_model.IsFinished)
                StartClosing();
        }
        
        public void StartIntro()
        {
           _isStarted = true;
        }

        private void UpdateView()
        {
            var text = _model.GetText();
            // The text string is reassigned only when it changes. The visible count below is
            // updated every frame.
            if (text != _displayedText)
            {
                _displayedText = text;
                TextLabel.text = text;
            }
            
            TextLabel.maxVisibleCharacters = _model.GetVisibleCharacterCount();
        }
    }
}
