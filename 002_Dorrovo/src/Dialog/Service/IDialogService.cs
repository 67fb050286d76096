/*
 * Shows a dialog by id asynchronously, passing a world context for queries and an optional
 * cancellation token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Dialog.Service
{
    public interface IDialogService
    {
        UniTask ShowAsync(string dialogId, global::Dorrovo.Dialog.Conditions.IWorldContext context, CancellationToken ct = default);
    }
}
