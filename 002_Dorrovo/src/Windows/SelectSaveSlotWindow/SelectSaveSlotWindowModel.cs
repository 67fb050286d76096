/*
 * Holds the selection and click handling for the save slot window. It builds slot labels from save
 * info and moves a wrapping selection over three slots plus Back in response to the keyboard. On
 * confirm, it either loads the slot's existing save or starts a new game in that slot. The window
 * calls UpdateNavigation while focused. Setup must supply the window before Back is used, because
 * closing goes through it.
 */
using System;
using Cysharp.Threading.Tasks;
using Dorrovo.Audio;
using Dorrovo.GameFlow;
using Dorrovo.SaveLoad.Core;
using UnityEngine.InputSystem;

namespace Dorrovo.Windows.SelectSaveSlotWindow
{
    public sealed class SelectSaveSlotWindowModel
    {
        private readonly AudioService _audioService;
        private readonly SaveProvider _saveProvider;
        private readonly GameStateMachine _gameStateMachine;

        private SelectSaveSlotWindow _window;

        /// <summary>
        /// Indexes 0 to 2 are slots and 3 is Back; the selection starts at 0.
        /// </summary>
        private int _selectedIndex;

        private static int ButtonCount => 4; // 3 slots + 1 back

        private static int BackButtonIndex => 3;

        public SelectSaveSlotWindowModel(
            AudioService audioService,
            SaveProvider saveProvider,
            GameStateMachine gameStateMachine)
        {
            _audioService = audioService;
            _saveProvider = saveProvider;
            _gameStateMachine = gameStateMachine;
        }

        public void Setup(SelectSaveSlotWindow window)
        {
            _window = window;
        }

        public int GetSelectedIndex()
        {
            return _selectedIndex;
        }

        public string GetSlotLabel(int slotIndex)
        {
            SaveInfo slotInfo = _saveProvider.GetManualSaveSlotInfo(slotIndex);
            // The displayed number is one-based: slot index 0 shows as Slot 1.
            var saveInfo = $"Slot {slotIndex + 1}";

            if (!slotInfo.TryGetSaveData(out var data))
            {
                return saveInfo + "\n" + "Empty";
            }

            // LastSaveTime is written with DateTime.ToBinary when saving, so FromBinary restores
            // it.
            var lastSaveTime = DateTime.FromBinary(data.LastSaveTime);
            var playTime = TimeSpan.FromSeconds(data.TotalPlayTimeSeconds);
            // Hours come from TotalHours, so play time past a day keeps counting: 90061 seconds
            // shows as 25:01:01.
            var playTimeText = $"{(int)playTime.TotalHours:00}:{playTime.Minutes:00}:{playTime.Seconds:00}";
            return $"{saveInfo}\n{lastSaveTime:yyyy-MM-dd HH:mm} {playTimeText}";
        }

        public void UpdateNavigation()
        {
            Keyboard keyboard = Keyboard.current;

            if (keyboard.upArrowKey.wasPressedThisFrame || keyboard.wKey.wasPressedThisFrame)
            {
                MoveSelection(-1);
            }

            if (keyboard.downArrowKey.wasPressedThisFrame || keyboard.sKey.wasPressedThisFrame)
            {
                MoveSelection(1);
            }

            // Activation is checked after movement, so a move and a confirm in the same frame act
            // on the newly selected button.
            if (IsAnyButtonDown())
            {
                ActivateSelected();
            }
        }

        private bool IsAnyButtonDown()
        {
            // Enter or Space activates the selected button.
            Keyboard keyboard = Keyboard.current;
            return keyboard.enterKey.wasPressedThisFrame || keyboard.spaceKey.wasPressedThisFrame;
        }

        private void MoveSelection(int delta)
        {
            // Adding ButtonCount before the modulo keeps the result non-negative: moving up from 0
            // gives (0 - 1 + 4) % 4 = 3, which wraps to Back.
            _selectedIndex = (_selectedIndex + delta + ButtonCount) % ButtonCount;
            _audioService.PlayUi(SfxId.Cursor);
        }

        private void ActivateSelected()
        {
            if (_selectedIndex == BackButtonIndex)
            {
                OnBackClick();
                return;
            }

            OnSlotClick(_selectedIndex);
        }

        public void OnSlotClick(int slotIndex)
        {
            // Syncing the selection keeps the keyboard cursor on a slot that was clicked with the
            // mouse.
            _selectedIndex = slotIndex;
            _audioService.PlayUi(SfxId.Confirm);

            SaveInfo slotInfo = _saveProvider.GetManualSaveSlotInfo(slotIndex);
            // An occupied slot loads its save; an empty slot starts a new game in that slot.
            if (slotInfo.TryGetSaveData(out _))
            {
                // Forget starts the asynchronous state change without awaiting it, so this handler
                // returns at once.
                _gameStateMachine.ChangeState<SaveLoadingState, int>(slotIndex)
                    .Forget();
            }
            else
            {
                var args = new NewGameCreatingStateArgs(slotIndex, false);
                _gameStateMachine.ChangeState<NewGameCreatingState, NewGameCreatingStateArgs>(args)
                    .Forget();
            }
        }

        public void OnBackClick()
        {
            _selectedIndex = BackButtonIndex;
            _audioService.PlayUi(SfxId.Decline);
            // Needs the window from Setup; closing is delegated to it.
            _window.StartClosing();
        }
    }
}
