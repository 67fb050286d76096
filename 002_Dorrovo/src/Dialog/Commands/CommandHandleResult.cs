/*
 * Immutable outcome of handling a dialog command: not handled, success, or an error with a
 * message. It can only be built through the three factory methods, because the constructor is
 * private.
 */
namespace Dorrovo.Dialog.Commands
{
    public readonly struct CommandHandleResult
    {
        public enum HandleStatus
        {
            NotHandled,
            Success,
            Error
        }

        public readonly HandleStatus Status;
        /// <summary>
        /// Only Error sets a message. It is null for the other two statuses.
        /// </summary>
        public readonly string ErrorMessage;

        private CommandHandleResult(HandleStatus status, string errorMessage)
        {
            Status = status;
            ErrorMessage = errorMessage;
        }

        public static CommandHandleResult NotHandled() =>
            new CommandHandleResult(HandleStatus.NotHandled, null);

        public static CommandHandleResult Success() =>
            new CommandHandleResult(HandleStatus.Success, null);

        public static CommandHandleResult Error(string message) =>
            new CommandHandleResult(HandleStatus.Error, message);
    }
}
