/*
 * Handles dialog commands of the form GiveItem:itemId:amount by adding that amount of the item to
 * the inventory. It completes synchronously.
 */
using System;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Items;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Dialog.Commands
{
    public sealed class GiveItemCommandHandler : ICommandHandler
    {
        private const string PREFIX = "GiveItem:";

        private readonly Inventory _inventory;

        public GiveItemCommandHandler(Inventory inventory)
        {
            _inventory = inventory;
        }

        public bool CanHandle(string command)
        {
            // The prefix match ignores case, so "giveitem:coin:1" is accepted too.
            return command.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase);
        }

        public UniTask ExecuteAsync(string command, IWorldContext context)
        {
            string payload = command.Substring(PREFIX.Length);
            // For example, "GiveItem:coin:5" gives the payload "coin:5" and the parts ["coin",
            // "5"]. Parts after the second are ignored.
            string[] parts = payload.Split(':');

            // A missing or non-numeric amount only logs a warning and leaves the inventory
            // unchanged.
            if (parts.Length >= 2 && int.TryParse(parts[1], out int amount))
            {
                _inventory.Add(parts[0], amount);
            }
            else
            {
                Debug.LogWarning($"[Dialog] GiveItem: invalid format '{command}'");
            }

            return UniTask.CompletedTask;
        }
    }
}
