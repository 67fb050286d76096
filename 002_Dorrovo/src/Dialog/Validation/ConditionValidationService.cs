/*
 * Checks condition syntax before play. ValidateAll walks each dialog's nodes and parses every
 * non-empty condition on choice options and condition branches against an EmptyWorldContext. It
 * collects one ValidationError per SyntaxError result. A condition that parses is accepted,
 * whatever value it gives. DialogRepository logs each error's ToString after preloading.
 */
using System.Collections.Generic;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Model;

namespace Dorrovo.Dialog.Validation
{
    /// <summary>
    /// Validates all conditions in dialog data at load time using an empty world context.
    /// Returns a list of syntax errors found across all dialogs.
    /// </summary>
    public sealed class ConditionValidationService
    {
        private readonly CompositeConditionParser _parser;
        /// <summary>
        /// One empty context is reused for every check, so no game state takes part.
        /// </summary>
        private readonly IWorldContext _emptyContext = new EmptyWorldContext();

        public ConditionValidationService(CompositeConditionParser parser)
        {
            _parser = parser;
        }

        public List<ValidationError> ValidateAll(IEnumerable<DialogData> dialogs)
        {
            var errors = new List<ValidationError>();

            foreach (var dialog in dialogs)
            {
                // Null entries can come from dialogs the repository failed to load, and they are
                // passed over.
                if (dialog == null)
                    continue;

                foreach (var node in dialog.AllNodes)
                    ValidateNode(dialog.DialogId, node, errors);
            }

            return errors;
        }

        private void ValidateNode(string dialogId, DialogNodeBase node, List<ValidationError> errors)
        {
            // Of the node kinds shown, only choice and condition nodes carry conditions; every
            // other kind adds no errors.
            switch (node)
            {
                case ChoiceNode choice:
                    // Null and empty conditions count as absent and are not parsed.
                    foreach (var option in choice.Options)
                        if (!string.IsNullOrEmpty(option.Condition))
                            Validate(dialogId, node.NodeId, option.CsvId, option.Condition, errors);
                    break;

                case ConditionNode cond:
                    foreach (var branch in cond.Branches)
                        if (!string.IsNullOrEmpty(branch.Condition))
                            Validate(dialogId, node.NodeId, branch.CsvId, branch.Condition, errors);
                    break;
            }
        }

        private void Validate(
            string dialogId,
            string nodeId,
            string csvId,
            string condition,
            List<ValidationError> errors)
        {
            var result = _parser.TryParse(condition, _emptyContext);
            if (result.Status == ConditionParseResult.ParseStatus.SyntaxError)
                errors.Add(new ValidationError(dialogId, nodeId, csvId, condition, result.ErrorMessage));
        }
    }

    public readonly struct ValidationError
    {
        public readonly string DialogId;
        public readonly string NodeId;
        public readonly string CsvId;
        public readonly string Condition;
        public readonly string ErrorMessage;

        public ValidationError(string dialogId, string nodeId, string csvId,
                               string condition, string errorMessage)
        {
            DialogId = dialogId;
            NodeId = nodeId;
            CsvId = csvId;
            Condition = condition;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Formats an error as, for example, "[intro/n3/c2] 'cond': msg".
        /// </summary>
        public override string ToString() =>
            $"[{DialogId}/{NodeId}/{CsvId}] '{Condition}': {ErrorMessage}";
    }
}
