/*
 * Drives the dialog window for the dialog service. OpenAsync creates and shows a window and its
 * model. ShowLineAsync, ShowChoicesAsync and WaitForClickAsync then await the model's line-advance
 * or choice tasks, each hooking the caller's token to cancel the model. These wait methods need
 * OpenAsync to have succeeded first, because they use the model directly. SetBackgroundAsync loads
 * each sprite asset once per address and keeps it, and CloseAsync clears the window and model
 * fields before starting the close.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.Dialog.Model;
using Dorrovo.Dialog.Service;
using Dorrovo.Dialog.Text;
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.DialogWindow
{
    public sealed class DialogWindowPresenter : IDialogView, IPreloadViewAddressProvider
    {
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;
        private readonly TextSubstitutionService _textSubstitution;
        private readonly AssetProvider _assetProvider;
        private readonly ICategoryLog _log;
        /// <summary>
        /// Keeps each loaded background asset by address for the presenter's whole lifetime, across
        /// window closes, so a reused background skips loading.
        /// </summary>
        private readonly Dictionary<string, IAsyncAsset<Sprite>> _backgroundCache = new Dictionary<string, IAsyncAsset<Sprite>>();

        private DialogWindow _window;
        private DialogWindowModel _model;

        public string Address { get; } = nameof(DialogWindow);

        public DialogWindowPresenter(
            WindowFactory windowFactory,
            WindowManager windowManager,
            IInstantiator instantiator,
            TextSubstitutionService textSubstitution,
            AssetProvider assetProvider,
            ILogProvider logProvider)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
            _textSubstitution = textSubstitution;
            _assetProvider = assetProvider;
            _log = logProvider.GetLogger();
        }

        /// <summary>
        /// If creation fails it logs an error and returns a completed task, leaving any earlier
        /// window and model fields as they were.
        /// </summary>
        public UniTask OpenAsync(CancellationToken ct)
        {
            if (!_windowFactory.TryCreateWindow(
                    address: Address,
                    out DialogWindow window))
            {
                _log.LogError($"Can't create '{nameof(DialogWindow)}'.");
                return UniTask.CompletedTask;
            }

            _model = _instantiator.Instantiate<DialogWindowModel>();
            window.Setup(_model);

            _windowManager.ShowWindowOnTop(window);

            _window = window;

            return UniTask.CompletedTask;
        }

        public async UniTask ShowLineAsync(ReplicaLine line, CancellationToken ct)
        {
            _model.SetupLine(line);
            // Any choices left from a previous step are hidden before a new line is shown.
            HideChoices();

            // The wait is started before the cancel hook is registered, so a token that is already
            // cancelled cancels this wait rather than nothing. The hook holds this model, so a
            // close that clears the field still cancels the wait.
            UniTask advanceTask = _model.WaitForLineAdvanceAsync();

            using (ct.Register(_model.Cancel))
                await advanceTask;
        }

        /// <summary>
        /// The returned int is the clicked option's position in visibleOptions, because button i is
        /// wired to OnChoiceClicked(i).
        /// </summary>
        public async UniTask<int> ShowChoicesAsync(ChoiceOption[] visibleOptions, CancellationToken ct)
        {
            ShowChoices(visibleOptions);

            UniTask<int> choiceTask = _model.WaitForChoiceAsync();

            using (ct.Register(_model.Cancel))
                return await choiceTask;
        }

        /// <summary>
        /// Waits on the same line-advance task as ShowLineAsync without changing the line or the
        /// choices, and the token cancels the model while it waits.
        /// </summary>
        public UniTask WaitForClickAsync(CancellationToken ct)
        {
            return WaitAsync(ct);

            async UniTask WaitAsync(CancellationToken taskCt)
            {
                await using (taskCt.Register(_model.Cancel))
                    await _model.WaitForLineAdvanceAsync();
            }
        }

        public async UniTask SetBackgroundAsync(string address, CancellationToken ct)
        {
            // Does nothing without an open window or with a null or empty address.
            if (_window == null || string.IsNullOrEmpty(address))
            {
                return;
            }

            if (!_backgroundCache.TryGetValue(address, out IAsyncAsset<Sprite> backgroundAsset))
            {
                backgroundAsset = await _assetProvider.LoadAsyncAsset<Sprite>(address);
                // The asset is cached even if the token was cancelled during the load, so a later
                // call reuses it.
                _backgroundCache[address] = backgroundAsset;
            }

            // The window may have closed during the load, and in that case the sprite is not
            // applied.
            if (ct.IsCancellationRequested || _window == null)
            {
                return;
            }

            // A loaded asset that yields no sprite logs an error and leaves the current background
            // in place.
            if (!backgroundAsset.TryGet(out Sprite sprite))
            {
                _log.LogError($"[{nameof(DialogWindowPresenter)}] Missing Sprite for addressable '{address}'");
                return;
            }

            _window.Background.sprite = sprite;
        }

        public UniTask CloseAsync()
        {
            if (_window == null)
            {
                return UniTask.CompletedTask;
            }

            DialogWindow closingWindow = _window;

            // The fields are cleared before the close starts, so later calls find no open window
            // and CloseAsync called a second time returns at once.
            _window = null;
            _model = null;

            // This task completes when the window begins hiding, which happens once a listener of
            // OnStartClosing hides it.
            UniTask closingTask = closingWindow.GetWaitClosingTask();

            closingWindow.StartClosing();

            return closingTask;
        }

        private void ShowChoices(ChoiceOption[] options)
        {
            _window.ChoicesRoot.SetActive(true);

            DialogChoiceButtonView[] buttons = _window.ChoiceButtons;

            // With 3 options and 4 buttons, buttons 0 to 2 are set up and button 3 is hidden. With
            // 5 options and 4 buttons, the fifth option gets no button and an error is logged.
            for (var i = 0; i < buttons.Length; i++)
            {
                if (i < options.Length)
                {
                    // Copying the index gives each click handler its own value. Capturing the loop
                    // variable i directly would give every handler the value left after the loop.
                    int capturedIndex = i;

                    buttons[i].Setup(
                        text: _textSubstitution.Substitute(options[i].Text),
                        onClick: () => _model.OnChoiceClicked(capturedIndex));
                }
                else
                {
                    buttons[i].Hide();
                }
            }

            if (options.Length > buttons.Length)
            {
                _log.LogError($"Dialog has {options.Length} options but DialogWindow only has {buttons.Length} choice buttons.");
            }
        }

        private void HideChoices()
        {
            // Returns quietly when no window is open.
            if (_window == null)
            {
                return;
            }

            _window.ChoicesRoot.SetActive(false);

            foreach (DialogChoiceButtonView button in _window.ChoiceButtons)
            {
                button.Hide();
            }
        }
    }
}
