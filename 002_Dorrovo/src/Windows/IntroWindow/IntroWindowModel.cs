/*
 * Steps through the window's Phrases with a typewriter. Setup builds the typewriter from the
 * shared TypewriterSettings and loads the first phrase. UpdateNavigation first finishes the
 * current phrase and, on the next call, moves to the next one. Past the last phrase it sets
 * IsFinished, which the window uses to close.
 */
using Dorrovo.Audio;
using Dorrovo.Dialogue;

namespace Dorrovo.Windows.IntroWindow
{
    public sealed class IntroWindowModel
    {
        private readonly AudioService _audioService;
        private readonly TypewriterSettings _typewriterSettings;

        private IntroWindow _window;
        private DialogueTypewriter _typewriter;
        private int _phraseIndex;
        private bool _isFinished;
        
        private IntroWindowSettings Settings => _window.Settings;

        public bool IsFinished => _isFinished;

        public IntroWindowModel(AudioService audioService, TypewriterSettings typewriterSettings)
        {
            _audioService = audioService;
            _typewriterSettings = typewriterSettings;
        }
        
        public void Setup(IntroWindow window)
        {
            // Assigned first, because Settings below reads through _window.
            _window = window;
            
            _typewriter = new DialogueTypewriter(_audioService, 
                _typewriterSettings.TypeSound, 
                _typewriterSettings.DefaultCharDelay, 
                _typewriterSettings.CustomCharDelays,
                _typewriterSettings.CursorBlinkInterval, 
                0.5f);

            // Phrases needs at least one entry; an empty array throws here.
            _typewriter.SetText(Settings.Phrases[_phraseIndex]);
        }

        public void Tick(float deltaTime)
        {
            _typewriter.Tick(deltaTime);
        }

        public void UpdateNavigation()
        {
            if (!_typewriter.IsTypingComplete)
            {
                _typewriter.CompleteTyping();
                return;
            }

            AdvancePhrase();
        }

        public string GetText()
        {
            return _typewriter.GetDisplayText();
        }

        public int GetVisibleCharacterCount()
        {
            return _typewriter.GetVisibleCharacterCount();
        }

        private void AdvancePhrase()
        {
            // Example: with 3 phrases, index 2 meets 3 - 1, so IsFinished becomes true and the
            // index stays at 2 on later calls.
            if (_phraseIndex >= Settings.Phrases.Length - 1)
            {
                _isFinished = true;
                return;
            }
                
            _phraseIndex++;
            _typewriter.SetText(Settings.Phrases[_phraseIndex]);
        }
    }
}
