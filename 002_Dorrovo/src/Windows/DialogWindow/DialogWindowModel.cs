/*
 * Holds the state of one dialogue line and lets async dialogue code wait for the player. SetupLine
 * resolves the speaker's display name, applies text substitution and hands the result to a
 * typewriter, which Tick advances. OnAdvanceClicked works in two steps: a press during typing
 * reveals the whole line, and a press after that completes the pending line-advance wait.
 * WaitForLineAdvanceAsync and WaitForChoiceAsync each create a fresh completion source that
 * callers await. Cancel cancels both pending waits. Init must run before any other member, because
 * the typewriter is created there.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Account;
using Dorrovo.Audio;
using Dorrovo.Dialog.Characters;
using Dorrovo.Dialog.Model;
using Dorrovo.Dialog.Text;
using Dorrovo.Dialogue;

namespace Dorrovo.Windows.DialogWindow
{
    public sealed class DialogWindowModel
    {
        private readonly AudioService _audioService;
        private readonly CharacterRegistry _characterRegistry;
        private readonly AccountProvider _accountProvider;
        private readonly TextSubstitutionService _textSubstitution;

        /// <summary>
        /// Null until Init runs; every method below except the choice and cancel methods uses it.
        /// </summary>
        private DialogueTypewriter _typewriter;
        /// <summary>
        /// Replaced on each wait request; only the latest source is reached by OnAdvanceClicked and
        /// Cancel.
        /// </summary>
        private UniTaskCompletionSource _lineAdvanceSource;
        private UniTaskCompletionSource<int> _choiceSelectedSource;

        public string SpeakerName { get; private set; } = string.Empty;

        public DialogWindowModel(
            AudioService audioService,
            CharacterRegistry characterRegistry,
            AccountProvider accountProvider,
            TextSubstitutionService textSubstitution)
        {
            _audioService = audioService;
            _characterRegistry = characterRegistry;
            _accountProvider = accountProvider;
            _textSubstitution = textSubstitution;
        }

        public void Init(DialogWindowSettings settings)
        {
            // The player's stored text speed becomes the typewriter's speed factor.
            float textSpeed = _accountProvider.DialogTextSpeed;
            _typewriter = new DialogueTypewriter(
                _audioService,
                settings.TypeSound,
                settings.DefaultCharDelay,
                settings.CustomCharDelays,
                settings.CursorBlinkInterval,
                textSpeed);
        }

        public void SetupLine(ReplicaLine line)
        {
            // An unregistered character id is shown as the raw id instead of failing.
            if (_characterRegistry.TryGetCharacter(line.CharacterId, out CharacterData character))
                SpeakerName = character.DisplayName;
            else
                SpeakerName = line.CharacterId;

            string substitutedText = _textSubstitution.Substitute(line.Text);
            _typewriter.SetText(substitutedText);
        }

        public void Tick(float deltaTime)
        {
            _typewriter.Tick(deltaTime);
        }

        public string GetDisplayText()
        {
            return _typewriter.Text;
        }

        public int GetVisibleCharacterCount()
        {
            // Once typing is complete, the whole string length is returned, so the view shows
            // every character.
            if (_typewriter.IsTypingComplete)
                return _typewriter.Text.Length;

            return _typewriter.GetVisibleCharacterCount();
        }

        public bool IsCursorVisible => _typewriter.IsCursorVisible;

        public void OnAdvanceClicked()
        {
            // Example: the first press during typing calls CompleteTyping and returns. The second
            // press finds typing complete and resolves the wait.
            if (!_typewriter.IsTypingComplete)
            {
                _typewriter.CompleteTyping();
                return;
            }

            // A press with no wait yet created is ignored. A press after the wait has been
            // resolved does nothing, because TrySetResult on a completed source returns false.
            _lineAdvanceSource?.TrySetResult();
        }

        public UniTask WaitForLineAdvanceAsync()
        {
            _lineAdvanceSource = new UniTaskCompletionSource();
            return _lineAdvanceSource.Task;
        }

        public void OnChoiceClicked(int index)
        {
            // An index sent when no choice wait exists, or after one has resolved, is dropped in
            // the same way.
            _choiceSelectedSource?.TrySetResult(index);
        }

        public UniTask<int> WaitForChoiceAsync()
        {
            _choiceSelectedSource = new UniTaskCompletionSource<int>();
            return _choiceSelectedSource.Task;
        }

        public void Cancel()
        {
            // A pending awaiter gets OperationCanceledException. Sources already resolved are left
            // unchanged because TrySetCanceled returns false for them.
            _lineAdvanceSource?.TrySetCanceled();
            _choiceSelectedSource?.TrySetCanceled();
        }
    }
}
