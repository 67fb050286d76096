/*
 * Reveals a string one character at a time and plays a typing sound for each character that is not
 * whitespace. Once the whole string is shown, it blinks a cursor. SetText resets the state, Tick
 * advances either the typing or the blink, and CompleteTyping skips straight to the end.
 * GetDisplayText and GetVisibleCharacterCount are read together: the display text carries one
 * extra trailing cursor character, and the count decides whether that character is shown.
 */
using Dorrovo.Audio;

namespace Dorrovo.Dialogue
{
    public sealed class DialogueTypewriter
    {
        private readonly AudioService _audioService;
        private readonly SfxId _typeSound;
        private readonly float _defaultCharDelay;
        private readonly CharTypeDelay[] _customCharDelays;
        private readonly float _cursorBlinkInterval;
        /// <summary>
        /// A speed of 0 keeps the full delays, 0.5 halves them, and 1 or more removes them
        /// entirely.
        /// </summary>
        private readonly float _speed;

        private string _text = "";
        private int _charIndex;
        /// <summary>
        /// Holds the time left before the next character. It goes to zero or below as time passes,
        /// and each typed character adds its delay back.
        /// </summary>
        private float _typeTimer;
        private float _blinkTimer;
        /// <summary>
        /// Starts as true, so a fresh instance with empty text only blinks.
        /// </summary>
        private bool _isTypingComplete = true;
        private bool _isCursorVisible;

        public DialogueTypewriter(
            AudioService audioService,
            SfxId typeSound,
            float defaultCharDelay,
            CharTypeDelay[] customCharDelays,
            float cursorBlinkInterval,
            float speed)
        {
            _audioService = audioService;
            _typeSound = typeSound;
            _defaultCharDelay = defaultCharDelay;
            _customCharDelays = customCharDelays;
            _cursorBlinkInterval = cursorBlinkInterval;
            _speed = speed;
        }

        public bool IsTypingComplete => _isTypingComplete;
        public bool IsCursorVisible => _isCursorVisible;
        public string Text => _text;

        public void SetText(string text)
        {
            _text = text;
            _charIndex = 0;
            _typeTimer = 0f;
            // Empty text counts as finished at once, so Tick never indexes into it.
            _isTypingComplete = _text.Length == 0;
            _blinkTimer = 0f;
            _isCursorVisible = false;
        }

        public void Tick(float deltaTime)
        {
            if (_isTypingComplete == false)
            {
                _typeTimer -= deltaTime;

                // Types as many characters as the elapsed time covers. Example: with a delay of
                // 0.07 and deltaTime 0.16, the timer goes from -0.16 to -0.09, then -0.02, then
                // 0.05, so three characters appear in one frame. With zero delay the rest of the
                // text appears in a single tick.
                while (_typeTimer <= 0f && _isTypingComplete == false)
                    TypeNextChar();

                return;
            }

            _blinkTimer += deltaTime;

            // The timer resets to 0 rather than keeping the overflow. With an interval of 0.5, the
            // cursor toggles on the first tick that reaches half a second.
            if (_blinkTimer >= _cursorBlinkInterval)
            {
                _blinkTimer = 0f;
                _isCursorVisible = !_isCursorVisible;
            }
        }

        public void CompleteTyping()
        {
            _charIndex = _text.Length;
            _isTypingComplete = true;
            // The cursor starts hidden, and its first blink comes one full interval after typing
            // ends.
            _blinkTimer = 0f;
            _isCursorVisible = false;
        }

        public string GetDisplayText()
        {
            return _text + "v";
        }

        public int GetVisibleCharacterCount()
        {
            if (_isTypingComplete == false)
                return _charIndex;

            // Example: for "Hi" the display text is "Hiv". The count is 2 while the cursor is
            // hidden and 3 while it shows.
            return _isCursorVisible == false ? _text.Length : _text.Length + 1;
        }

        private void TypeNextChar()
        {
            char character = _text[_charIndex];
            _charIndex++;
            // The delay comes from the character just typed, so a custom entry lengthens the pause
            // after that character.
            _typeTimer += GetCharDelay(character);

            if (char.IsWhiteSpace(character) == false)
                _audioService.PlayUi(_typeSound);

            if (_charIndex >= _text.Length)
                CompleteTyping();
        }

        private float GetCharDelay(char character)
        {
            if (_speed >= 1f)
                return 0f;

            // The first matching custom entry wins. Its delay is scaled the same way as the
            // default, for example 0.07 at speed 0.5 gives 0.035.
            for (int i = 0; i < _customCharDelays.Length; i++)
            {
                if (_customCharDelays[i].Character == character)
                    return _customCharDelays[i].Delay * (1f - _speed);
            }

            return _defaultCharDelay * (1f - _speed);
        }
    }
}
