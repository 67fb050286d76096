/*
 * Handles dialog commands of the form RemoveItem:itemId:amount by removing that amount of the item
 * from the inventory. It completes synchronously.
 */
using System;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Items;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Dialog.Commands
{
    public sealed class RemoveItemCommandHandler : ICommandHandler
    {
        private const string PREFIX = "RemoveItem:";

        private readonly Inventory _inventory;

        public RemoveItemCommandHandler(Inventory inventory)
        {
            _inventory = inventory;
        }

        public bool CanHandle(string command)
        {
            // The prefix match ignores case.
            return command.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase);
        }

        public UniTask ExecuteAsync(string command, IWorldContext context)
        {
            string payload = command.Substring(PREFIX.Length);
            // For example, "RemoveItem:coin:2" gives the parts ["coin", "2"]. Extra parts are
            // ignored.
            string[] parts = payload.Split(':');

            // A missing or non-numeric amount only logs a warning and leaves the inventory
            // unchanged.
            if (parts.Length >= 2 && int.TryParse(parts[1], out int amount))
            {
                _inventory.Remove(parts[0], amount);
            }
            else
            {
                Debug.LogWarning($"[Dialog] RemoveItem: invalid format '{command}'");
            }

            return UniTask.CompletedTask;
        }
    }
}
