using System.Threading;
using Cysharp.Threading.Tasks;
using Dorrovo.Dialog.Model;

namespace Dorrovo.Dialog.Service
{
    /// <summary>
    /// Abstraction over the dialog UI.
    /// <see cref="DialogRunner"/> only interacts with this interface,
    /// never with concrete UI classes.
    /// Presentation side of dialogue; the service drives it step by step.
    /// </summary>
    public interface IDialogView
    {
        UniTask OpenAsync(CancellationToken ct);
        UniTask ShowLineAsync(ReplicaLine line, CancellationToken ct);
        /// <summary>
        /// Must return a 0-based index into visibleOptions.
        /// Receives only the visible options; the returned int indexes into that array.
        /// </summary>
        UniTask<int> ShowChoicesAsync(ChoiceOption[] visibleOptions, CancellationToken ct);
        UniTask SetBackgroundAsync(string address, CancellationToken ct);
        UniTask WaitForClickAsync(CancellationToken ct);
        /// <summary>
        /// Takes no token, so the dialog can still be closed after cancellation.
        /// Takes no token, so closing can still run after cancellation.
        /// </summary>
        UniTask CloseAsync();
    }

    /// <summary>
    /// Never waits and always picks the first option, so a dialog runs straight through.
    /// </summary>
    public sealed class NullDialogView : IDialogView
    {
        public UniTask OpenAsync(CancellationToken ct) => UniTask.CompletedTask;
        public UniTask ShowLineAsync(ReplicaLine line, CancellationToken ct) => UniTask.CompletedTask;
        public UniTask<int> ShowChoicesAsync(ChoiceOption[] visibleOptions, CancellationToken ct) => UniTask.FromResult(0);
        public UniTask SetBackgroundAsync(string address, CancellationToken ct) => UniTask.CompletedTask;
        public UniTask WaitForClickAsync(CancellationToken ct) => UniTask.CompletedTask;
        public UniTask CloseAsync() => UniTask.CompletedTask;
    }
}
