/*
 * World context for dialogs started from cheats. Item counts come from the live inventory, while
 * every flag reads as false.
 */
using Dorrovo.Dialog.Conditions;
using Dorrovo.Items;

namespace Dorrovo.Dialog.Cheats
{
    public sealed class CheatWorldContext : IWorldContext
    {
        private readonly Inventory _inventory;

        public CheatWorldContext(Inventory inventory)
        {
            _inventory = inventory;
        }

        public int GetItemCount(string itemId) => _inventory.GetCount(itemId);
        public bool GetFlag(string key) => false;
    }
}
