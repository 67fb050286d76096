/*
 * Adds dialog and inventory cheats to the cheat provider. LoadCheats fills the dialog dropdown
 * from the CSV database and the item dropdown from item static data, then registers actions. Each
 * action reads the current selection when it runs, by converting the cheat value. LoadCheats must
 * run before any action fires, because it assigns the fields the actions read. Asynchronous work
 * is started with Forget and is not awaited.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.Dialog.Service;
using Dorrovo.Dialog.Settings;
using Dorrovo.Items;

namespace Dorrovo.Dialog.Cheats
{
    public sealed class DialogCheatLoader
    {
        private readonly ICheatProvider _cheatProvider;
        private readonly IDialogService _dialogService;
        private readonly DialogCsvDatabase _csvDatabase;
        private readonly Inventory _inventory;
        private readonly ItemStaticDataProvider _itemStaticDataProvider;
        private readonly DialogSeenService _dialogSeenService;
        private readonly DialogRepository _dialogRepository;

        public DialogCheatLoader(
            ICheatProvider cheatProvider,
            IDialogService dialogService,
            DialogCsvDatabase csvDatabase,
            Inventory inventory,
            ItemStaticDataProvider itemStaticDataProvider,
            DialogSeenService dialogSeenService,
            DialogRepository dialogRepository)
        {
            _cheatProvider = cheatProvider;
            _dialogService = dialogService;
            _csvDatabase = csvDatabase;
            _inventory = inventory;
            _itemStaticDataProvider = itemStaticDataProvider;
            _dialogSeenService = dialogSeenService;
            _dialogRepository = dialogRepository;
        }

        /// <summary>
        /// Both dropdown option lists are copied at this call, so dialogs or items added later do
        /// not appear until the cheats are loaded again.
        /// </summary>
        public void LoadCheats()
        {
            _dialogIdDropdown = _cheatProvider.GetStringDropdown("Dialog Id", category: CheatCategory.Dialog);
            // The options are the dialog ids in database order, copied into a new list.
            _dialogIdDropdown.SetDropdownValues(_csvDatabase.Dialogs.Select(entry => entry.DialogId).ToList());
            _cheatProvider.AddAction("Launch Dialog", LaunchDialog, CheatCategory.Dialog);
            _cheatProvider.AddAction("Mark Seen", MarkSeen, CheatCategory.Dialog);
            _cheatProvider.AddAction("Reset All Seen", ResetAllSeen, CheatCategory.Dialog);

            _itemIdDropdown = _cheatProvider.GetStringDropdown("Item Id", category: CheatCategory.Items);
            _itemIdDropdown.SetDropdownValues(_itemStaticDataProvider.GetItemIds());
            // Give Item and Remove Item share this amount field, which starts at 1.
            _itemAmountField = _cheatProvider.GetInt("Item Amount", 1, CheatCategory.Items);
            _cheatProvider.AddAction("Give Item", GiveItem, CheatCategory.Items);
            _cheatProvider.AddAction("Remove Item", RemoveItem, CheatCategory.Items);
            _cheatProvider.AddAction("Clear Items", ClearItems, CheatCategory.Items);
        }

        private CheatStringDropdown _dialogIdDropdown;
        private CheatStringDropdown _itemIdDropdown;
        private CheatInt _itemAmountField;

        private void LaunchDialog()
        {
            // The explicit conversion reads the current selection. With nothing selected the
            // action does nothing.
            string dialogId = (string)_dialogIdDropdown;
            if (string.IsNullOrEmpty(dialogId))
                return;

            // The dialog is not awaited, so the cheat returns at once. A fresh CheatWorldContext
            // lets item conditions see real inventory counts while flags read false.
            _dialogService.ShowAsync(dialogId, new CheatWorldContext(_inventory)).Forget();
        }

        private void MarkSeen()
        {
            string dialogId = (string)_dialogIdDropdown;
            if (string.IsNullOrEmpty(dialogId))
                return;

            MarkSeenAsync(dialogId).Forget();
        }

        /// <summary>
        /// Loads the dialog data by id, then marks it seen. As a UniTaskVoid, any error here is not
        /// passed back to MarkSeen.
        /// </summary>
        private async UniTaskVoid MarkSeenAsync(string dialogId)
        {
            var data = await _dialogRepository.GetAsync(dialogId);
            _dialogSeenService.MarkSeen(data);
        }

        private void ResetAllSeen()
        {
            // Resets the seen state by loading a newly constructed DialogSaveData rather than
            // removing ids one by one.
            _dialogSeenService.LoadFrom(new Save.DialogSaveData());
        }

        private void GiveItem()
        {
            string itemId = (string)_itemIdDropdown;
            if (string.IsNullOrEmpty(itemId))
                return;
            // The amount is read when the button is pressed. The inventory decides what zero or a
            // negative amount means.
            _inventory.Add(itemId, (int)_itemAmountField);
        }

        private void RemoveItem()
        {
            string itemId = (string)_itemIdDropdown;
            if (string.IsNullOrEmpty(itemId))
                return;
            _inventory.Remove(itemId, (int)_itemAmountField);
        }

        private void ClearItems()
        {
            _inventory.Clear();
        }
    }
}
