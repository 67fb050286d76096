/*
 * Hands out category loggers cached by name, so a given category or file always gets the same
 * CategoryLog instance. GetLogger derives the category from a caller's file path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dorrovo.LoggerModule
{
    public sealed class LogProvider : ILogProvider
    {
        private const string TRIM_FILE_PREFIX = "Scripts\\";
        private const string TRIM_FILE_SUFFIX = ".cs";
        /// <summary>
        /// Shared instance used by the static LogError, separate from any provider the container
        /// creates.
        /// </summary>
        private static readonly LogProvider _logProvider = new();

        private readonly Dictionary<string, CategoryLog> _categoryLogs = new();

        public ICategoryLog GetCategoryLog(string category)
        {
            // TryAdd keeps the first logger; a new CategoryLog is still constructed on every call
            // and is discarded when the key already exists.
            _categoryLogs.TryAdd(category, new CategoryLog(category));
            return _categoryLogs[category];
        }

        public ICategoryLog GetLogger(string filePath = "")
        {
            // The text after the first "Scripts\", minus its last three characters, becomes the
            // category: "C:\Game\Scripts\Raids\Hero.cs" gives "Raids\Hero". A path without that
            // marker is used whole.
            var prefixIndex = filePath.IndexOf(TRIM_FILE_PREFIX, StringComparison.Ordinal);
            if (prefixIndex != -1)
            {
                var start = prefixIndex + TRIM_FILE_PREFIX.Length;
                filePath = filePath.Substring(start, filePath.Length - TRIM_FILE_SUFFIX.Length - start);
            }

            _categoryLogs.TryAdd(filePath, new CategoryLog(filePath));
            return _categoryLogs[filePath];
        }
        
        public static void LogError(string message, [CallerFilePath] string filePath = "")
        {
            _logProvider.GetLogger(filePath).LogError(message);
        }
    }
}
