/*
 * Result of a condition parser with three states. NotRecognized tells a composite to try the next
 * parser, Success carries the evaluated boolean, and SyntaxError carries a message.
 */
namespace Dorrovo.Dialog.Conditions
{
    public readonly struct ConditionParseResult
    {
        public enum ParseStatus
        {
            NotRecognized,
            Success,
            SyntaxError
        }

        public readonly ParseStatus Status;
        /// <summary>
        /// Value is false in both non-success states, so check Status before using it.
        /// </summary>
        public readonly bool Value;
        public readonly string ErrorMessage;

        /// <summary>
        /// The constructor is private, so every instance comes from one of the three factories
        /// below and always has a consistent status, value and message.
        /// </summary>
        private ConditionParseResult(ParseStatus status, bool value, string errorMessage)
        {
            Status = status;
            Value = value;
            ErrorMessage = errorMessage;
        }

        public static ConditionParseResult NotRecognized()
        {
            return new ConditionParseResult(ParseStatus.NotRecognized, false, null);
        }

        public static ConditionParseResult Success(bool value)
        {
            return new ConditionParseResult(ParseStatus.Success, value, null);
        }

        public static ConditionParseResult SyntaxError(string message)
        {
            return new ConditionParseResult(ParseStatus.SyntaxError, false, message);
        }
    }
}
