/*
 * Evaluates conditions of the form ItemCount:itemId<op>number by comparing the context's count for
 * that item with the number. It uses one of six comparison operators.
 */
using System;

namespace Dorrovo.Dialog.Conditions
{
    public sealed class ItemCountConditionParser : IConditionParser
    {
        private const string PREFIX = "ItemCount:";

        /// <summary>
        /// Two-character operators come first. Otherwise "&gt;" would match inside "&gt;=" and
        /// leave "=3" as the number.
        /// </summary>
        private static readonly string[] Operators = { ">=", "<=", "!=", ">", "<", "==" };

        public ConditionParseResult TryParse(string condition, IWorldContext context)
        {
            if (!condition.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase))
                return ConditionParseResult.NotRecognized();

            string rest = condition.Substring(PREFIX.Length);
            string detectedOp = null;
            int opIndex = -1;

            // Find operator, checking ">=" and "<=" before ">" and "<"
            foreach (string op in Operators)
            {
                // The chosen operator is the first one in list order that appears anywhere in the
                // text, not the leftmost one in the text.
                int idx = rest.IndexOf(op, StringComparison.Ordinal);
                if (idx >= 0)
                {
                    detectedOp = op;
                    opIndex = idx;
                    break;
                }
            }

            if (detectedOp == null)
                return ConditionParseResult.SyntaxError(
                    $"No valid operator found in '{condition}'. Expected one of: >=, <=, !=, >, <, ==");

            // For example, "ItemCount:gem>=3" gives the rest "gem>=3", the operator ">=" at index
            // 3, the itemId "gem" and the right side "3".
            string itemId = rest.Substring(0, opIndex);
            string rightStr = rest.Substring(opIndex + detectedOp.Length);

            if (string.IsNullOrWhiteSpace(itemId))
                return ConditionParseResult.SyntaxError($"Empty itemId in '{condition}'.");

            // int.TryParse accepts surrounding whitespace, so ">= 3" works. The itemId is not
            // trimmed, so "gem >= 3" looks up "gem ".
            if (!int.TryParse(rightStr, out int rightValue))
                return ConditionParseResult.SyntaxError(
                    $"Non-numeric value '{rightStr}' in '{condition}'.");

            int count = context.GetItemCount(itemId);

            // detectedOp always comes from Operators, so the throwing arm runs only if that array
            // gains an operator not listed here.
            bool result = detectedOp switch
            {
                ">=" => count >= rightValue,
                "<=" => count <= rightValue,
                "!=" => count != rightValue,
                ">" => count > rightValue,
                "<" => count < rightValue,
                "==" => count == rightValue,
                _ => throw new InvalidOperationException($"Unhandled operator '{detectedOp}'")
            };

            return ConditionParseResult.Success(result);
        }
    }
}
