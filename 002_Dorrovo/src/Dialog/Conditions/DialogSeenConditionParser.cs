/*
 * Evaluates conditions of the form DialogSeen:dialogId by asking the seen state whether that
 * dialog has been seen.
 */
using System;

namespace Dorrovo.Dialog.Conditions
{
    public sealed class DialogSeenConditionParser : IConditionParser
    {
        private const string PREFIX = "DialogSeen:";

        private readonly IDialogSeenState _seenState;

        public DialogSeenConditionParser(IDialogSeenState seenState)
        {
            _seenState = seenState;
        }

        public ConditionParseResult TryParse(string condition, IWorldContext context)
        {
            // The prefix match ignores case. Any other text is left for the next parser.
            if (!condition.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase))
                return ConditionParseResult.NotRecognized();

            string dialogId = condition.Substring(PREFIX.Length);

            // A whitespace-only id is an error, but a non-empty id is passed untrimmed, so
            // "DialogSeen: intro" looks up " intro".
            if (string.IsNullOrWhiteSpace(dialogId))
                return ConditionParseResult.SyntaxError(
                    $"Empty dialogId in '{condition}'.");

            return ConditionParseResult.Success(_seenState.IsSeen(dialogId));
        }
    }
}
