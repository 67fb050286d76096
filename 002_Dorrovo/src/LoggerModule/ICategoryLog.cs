/*
 * Logging surface for one category: plain messages and errors, keyed entries that can be appended
 * to, completed or cleared, and deactivation of the logger.
 */
using System.Runtime.CompilerServices;

namespace Dorrovo.LoggerModule
{
    public interface ICategoryLog
    {
        /// <summary>
        /// memberName and lineNumber are filled in from the call site when omitted, so callers pass
        /// only the message.
        /// </summary>
        void Log(string message, [CallerMemberName] string memberName = "",
            [CallerLineNumber] int lineNumber = 0);
        void LogError(string message);
        void AppendFirstLog(string logKey, string message);
        void AppendLog(string logKey, string message);
        void CompleteLog(string logKey, [CallerMemberName] string memberName = "",
            [CallerLineNumber] int lineNumber = 0);
        void ClearLog(string logKey);
        void Deactivate();
    }
}
