/*
 * A window that lists save slot buttons and a Back button, all connected to a model in Setup.
 * While focused, each Update polls keyboard navigation through the model and highlights the
 * selected button. While unfocused, it neither polls nor recolours the buttons.
 */
using Dorrovo.Windows.Core;
using Dorrovo.Windows.SettingsWindow;
using UnityEngine;

namespace Dorrovo.Windows.SelectSaveSlotWindow
{
    public sealed class SelectSaveSlotWindow : WindowCore
    {
        public const string NAME = "SelectSaveSlot";

        public SaveSlotButtonView[] SlotButtons;
        public SettingsButtonView BackButton;

        public SelectSaveSlotWindowSettings Settings;

        private SelectSaveSlotWindowModel _model;
        private bool _isFocused;

        public override string WindowName => NAME;

        public void Setup(SelectSaveSlotWindowModel model)
        {
            _model = model;

            for (var index = 0; index < SlotButtons.Length; index++)
            {
                SaveSlotButtonView button = SlotButtons[index];
                button.Setup(_model, index);
            }

            BackButton.Setup("Back", _model.OnBackClick);

            UpdateView();
        }

        public void UpdateView()
        {
            // Setup also calls UpdateView, but until OnFocusWindow runs it returns here, so the
            // colours stay as authored until focus.
            if (!_isFocused)
            {
                return;
            }

            _model.UpdateNavigation();

            // The selected button shows the selected colour, the others the normal one.
            int selectedIndex = _model.GetSelectedIndex();
            for (var index = 0; index < SlotButtons.Length; index++)
            {
                SlotButtons[index].Button.Background.color = index == selectedIndex ? Settings.SelectedColor : Settings.NormalColor;
            }

            // A selected index one past the last slot means Back: with three slot buttons, index 3
            // highlights it.
            BackButton.Background.color = selectedIndex == SlotButtons.Length ? Settings.SelectedColor : Settings.NormalColor;
        }

        private void Update()
        {
            UpdateView();
        }

        protected override void OnFocusWindow()
        {
            _isFocused = true;
        }

        protected override void OnUnFocusWindow()
        {
            _isFocused = false;
        }
    }
}
