/*
 * Returns a logger, keyed by default on the calling source file path.
 */
using System.Runtime.CompilerServices;

namespace Dorrovo.LoggerModule
{
    public interface ILogProvider
    {
        ICategoryLog GetLogger([CallerFilePath] string filePath = "");
    }
}
