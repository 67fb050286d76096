/*
 * Lets callers query world state by string id or key: item counts and boolean flags.
 */
namespace Dorrovo.Dialog.Conditions
{
    public interface IWorldContext
    {
        int GetItemCount(string itemId);

        bool GetFlag(string key);
    }
}
