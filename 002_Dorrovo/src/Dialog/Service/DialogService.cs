/*
 * Runs one dialog from lookup to seen flag. It fetches the DialogData from the repository and
 * clears a stale seen flag. It then opens the view, drives DialogRunner and always closes the
 * view. Last, it marks the dialog seen unless the token was cancelled.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Dorrovo.Dialog.Conditions;
using Dorrovo.LoggerModule;

namespace Dorrovo.Dialog.Service
{
    /// <summary>
    /// Starts dialogs: loads, runs and marks them as seen.
    /// Called with an explicit <see cref="IWorldContext"/>.
    /// </summary>
    public sealed class DialogService : IDialogService
    {
        private readonly DialogRepository _repository;
        private readonly DialogSeenService _seenService;
        private readonly DialogRunner _runner;
        private readonly IDialogView _view;
        private readonly ICategoryLog _log;

        public DialogService(
            DialogRepository repository,
            DialogSeenService seenService,
            DialogRunner runner,
            IDialogView view,
            ILogProvider logProvider)
        {
            _repository = repository;
            _seenService = seenService;
            _runner = runner;
            _view = view;
            _log = logProvider.GetLogger("D:\\Projects\\Dorrovo\\src\\Dorrovo\\Assets\\Scripts\\Dialog\\Service\\DialogService.cs");
        }

        public async UniTask ShowAsync(string dialogId, IWorldContext context, CancellationToken ct = default)
        {
            var dialog = await _repository.GetAsync(dialogId);
            if (dialog == null)
            {
                _log.LogError($"Dialog '{dialogId}' not found.");
                return;
            }

            // Runs before the dialog starts, so if the content changed since the dialog was last
            // seen, the seen state is already cleared while it plays.
            _seenService.InvalidateIfChanged(dialog);

            await _view.OpenAsync(ct);
            try
            {
                await _runner.RunAsync(dialog, context, _view, ct);
            }
            finally
            {
                // Placed in finally so the view closes on cancellation or an exception; CloseAsync
                // takes no token, so an already-cancelled ct cannot stop it.
                await _view.CloseAsync();
            }

            // Only an uncancelled run counts as seen, and an exception from the runner or the view
            // skips this step entirely.
            if (!ct.IsCancellationRequested)
                _seenService.MarkSeen(dialog);
        }
    }
}
