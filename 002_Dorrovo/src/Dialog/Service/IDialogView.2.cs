using System.Threading;
using Cysharp.Threading.Tasks;
using Dorrovo.Dialog.Model;

namespace Dorrovo.Dialog.Service
{
    /// <summary>
    /// Presentation side of dialogue; the service drives it step by step.
    /// </summary>
    public interface IDialogView
    {
        UniTask OpenAsync(CancellationToken ct);
        UniTask ShowLineAsync(ReplicaLine line, CancellationToken ct);
        /// <summary>
        /// Receives only the visible options; the returned int indexes into that array.
        /// </summary>
        UniTask<int> ShowChoicesAsync(ChoiceOption[] visibleOptions, CancellationToken ct);
        UniTask SetBackgroundAsync(string address, CancellationToken ct);
        UniTask WaitForClickAsync(CancellationToken ct);
        /// <summary>
        /// Takes no token, so closing can still run after cancellation.
        /// </summary>
        UniTask CloseAsync();
    }
}
