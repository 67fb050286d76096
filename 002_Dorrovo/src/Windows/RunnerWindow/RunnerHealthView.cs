/*
 * Shows one heart icon, switching between the full and empty sprites from the model's settings;
 * Setup stores the model and starts the heart full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerHealthView : MonoBehaviour
    {
        public Image Icon;

        private RunnerWindowModel _model;

        public void Setup(RunnerWindowModel model)
        {
            _model = model;
            UpdateView(true);
        }

        public void UpdateView(bool isFilled)
        {
            Icon.sprite = isFilled ? _model.Settings.FullHeartSprite : _model.Settings.EmptyHeartSprite;
        }
    }
}
