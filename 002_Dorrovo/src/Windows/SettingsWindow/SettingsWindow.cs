/*
 * A settings window that connects its sliders and buttons to a model in Setup. On each Update, it
 * redraws the slider positions and the text speed label from the model. Slider values are set
 * without notification, so redrawing does not call back into the model and rewrite the stored
 * volume.
 */
using Dorrovo.Windows.Core;
using TMPro;
using UnityEngine.UI;

namespace Dorrovo.Windows.SettingsWindow
{
    public sealed class SettingsWindow : WindowCore
    {
        public const string NAME = "Settings";

        public Slider MusicVolumeSlider;
        public Slider SfxVolumeSlider;
        public TMP_Text TextSpeedText;
        public Button TextSpeedDecreaseButton;
        public Button TextSpeedIncreaseButton;
        public Button BackButton;
        
        public SettingsWindowSettings Settings;

        private SettingsWindowModel _model;

        public override string WindowName => NAME;

        public void Setup(SettingsWindowModel model)
        {
            _model = model;

            MusicVolumeSlider.onValueChanged.AddListener(_model.OnMusicVolumeChanged);
            SfxVolumeSlider.onValueChanged.AddListener(_model.OnSfxVolumeChanged);
            TextSpeedDecreaseButton.onClick.AddListener(_model.OnTextSpeedDecrease);
            TextSpeedIncreaseButton.onClick.AddListener(_model.OnTextSpeedIncrease);
            BackButton.onClick.AddListener(_model.OnBackClick);

            UpdateView();
        }

        /// <summary>
        /// Removes the slider and text speed listeners that point at the model when the window is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            MusicVolumeSlider.onValueChanged.RemoveAllListeners();
            SfxVolumeSlider.onValueChanged.RemoveAllListeners();
            TextSpeedDecreaseButton.onClick.RemoveAllListeners();
            TextSpeedIncreaseButton.onClick.RemoveAllListeners();
        }

        public void UpdateView()
        {
            // Reading the values back on each Update keeps the sliders in step with the stored
            // settings, even if they are changed elsewhere.
            MusicVolumeSlider.SetValueWithoutNotify(_model.MusicVolume);
            SfxVolumeSlider.SetValueWithoutNotify(_model.SfxVolume);
            TextSpeedText.text = _model.GetTextSpeedText();
        }

        private void Update()
        {
            UpdateView();
        }
    }
}
