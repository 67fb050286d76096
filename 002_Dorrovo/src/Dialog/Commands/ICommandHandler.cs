/*
 * Handles dialog command strings; CanHandle selects a command, and ExecuteAsync runs it against
 * the world context.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Dialog.Conditions;

namespace Dorrovo.Dialog.Commands
{
    public interface ICommandHandler
    {
        bool CanHandle(string command);
        UniTask ExecuteAsync(string command, IWorldContext context);
    }
}
