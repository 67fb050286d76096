/*
 * Runs the raid's per-frame logic through RaidWindowModel and then refreshes the interaction
 * prompt, starting once Setup has supplied the model.
 */
using Dorrovo.Windows.Core;

namespace Dorrovo.Windows.RaidWindow
{
    public sealed class RaidWindow : WindowCore
    {
        public const string NAME = "Raid";

        public override string WindowName => NAME;

        public RaidWindowSettings Settings;
        public InteractionPromptView InteractionPrompt;

        private RaidWindowModel _model;

        public void Setup(RaidWindowModel model)
        {
            _model = model;
            InteractionPrompt.Setup(model);
        }

        private void Update()
        {
            if (_model == null)
            {
                return;
            }

            // The model updates first so that the prompt reads the interaction selection made in
            // this same frame.
            _model.OnUpdate();
            InteractionPrompt.OnUpdate();
        }

        public void UpdateView()
        {
        }
    }
}
