/*
 * Writes category-tagged messages to the Unity console and builds multi-part "long logs", keyed by
 * a string, that are printed all at once. Parts collect in pooled StringBuilders kept in a
 * dictionary. AppendLog or AppendFirstLog creates an entry on first use, and CompleteLog or
 * ClearLog removes it and returns its builder to the pool.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Dorrovo.Utils;

namespace Dorrovo.LoggerModule
{
    public sealed class CategoryLog : ICategoryLog
    {
        private readonly string _category;
        private readonly Dictionary<string, StringBuilder> _longLogs = new();

        private bool _isActive = true;

        /// <summary>
        /// The prefix is built once; for example, category "Raid" becomes "[Raid] ".
        /// </summary>
        public CategoryLog(string category) => _category = $"[{category}] ";

        [HideInCallstack]
        public void Log(string message, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0)
        {
            if (_isActive == false)
                return;

            // The stack trace for Log-level messages is turned off only for this one call and the
            // previous setting is restored afterwards, so the entry ends with the caller's member
            // and line instead of a full trace.
            var previousStackTraceLogType = Application.GetStackTraceLogType(LogType.Log);
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
            Debug.Log($"{_category}{message}\n\n{memberName}:{lineNumber}");
            Application.SetStackTraceLogType(LogType.Log, previousStackTraceLogType);
        }

        [HideInCallstack]
        public void LogError(string message)
        {
            Debug.LogError($"{_category}{message}\n");
        }

        public void CompleteLog(string logKey, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0)
        {
            // Completing a key that was never started, or was already completed, logs an error
            // instead of printing.
            if (_longLogs.TryGetValue(logKey, out StringBuilder logBuilder))
            {
                Log(logBuilder.ToString(), memberName, lineNumber);
                _longLogs.Remove(logKey);
                StringBuilderPool.Release(logBuilder);
            }
            else
            {
                LogError($"Long log '{logKey}' not started.");
            }
        }

        public void ClearLog(string logKey)
        {
            if (_longLogs.Remove(logKey, out var value))
                StringBuilderPool.Release(value);
            else
                LogError($"Long log '{logKey}' not started.");
        }

        public void AppendLog(string logKey, string message)
        {
            if (_longLogs.TryGetValue(logKey, out var longLog) == false)
            {
                longLog = StringBuilderPool.Get();
                _longLogs.Add(logKey, longLog);
            }

            longLog.Append(message);
        }

        public void AppendFirstLog(string logKey, string message)
        {
            if (_longLogs.TryGetValue(logKey, out var longLog) == false)
            {
                longLog = StringBuilderPool.Get();
                _longLogs.Add(logKey, longLog);
            }

            // Inserting at index 0 puts this part ahead of everything appended so far.
            longLog.Insert(0, message);
        }

        /// <summary>
        /// Deactivation silences Log and CompleteLog output; LogError still prints.
        /// </summary>
        public void Deactivate() => _isActive = false;
    }
}
