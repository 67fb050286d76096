/*
 * Tries each parser in order and returns the first result that is not NotRecognized, so an earlier
 * parser's syntax error ends the search. Text that no parser recognizes is reported as a syntax
 * error.
 */
using System.Collections.Generic;

namespace Dorrovo.Dialog.Conditions
{
    public sealed class CompositeConditionParser : IConditionParser
    {
        private readonly List<IConditionParser> _parsers;

        public CompositeConditionParser(List<IConditionParser> parsers)
        {
            _parsers = parsers;
        }

        public ConditionParseResult TryParse(string condition, IWorldContext context)
        {
            foreach (IConditionParser parser in _parsers)
            {
                ConditionParseResult result = parser.TryParse(condition, context);
                if (result.Status != ConditionParseResult.ParseStatus.NotRecognized)
                    return result;
            }

            return ConditionParseResult.SyntaxError(
                $"Unknown condition: '{condition}'");
        }
    }
}
