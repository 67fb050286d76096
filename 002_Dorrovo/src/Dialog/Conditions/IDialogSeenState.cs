/*
 * Reports whether the dialog with a given id counts as seen.
 */
namespace Dorrovo.Dialog.Conditions
{
    public interface IDialogSeenState
    {
        bool IsSeen(string dialogId);
    }
}
