/*
 * Gives code without injection a logger whose category comes from the calling file's path, served
 * from its own private LogProvider cache.
 */
using System.Runtime.CompilerServices;

namespace Dorrovo.LoggerModule
{
    public static class StaticLogProvider
    {
        private static readonly LogProvider _logProvider = new();
        
        public static ICategoryLog GetLogger([CallerFilePath] string filePath = "")
        {
            return _logProvider.GetLogger(filePath);
        }
    }
}
