/*
 * World context that reports zero of every item and every flag as false.
 */
namespace Dorrovo.Dialog.Conditions
{
    public sealed class EmptyWorldContext : IWorldContext
    {
        public int GetItemCount(string itemId) => 0;
        public bool GetFlag(string key) => false;
    }
}
