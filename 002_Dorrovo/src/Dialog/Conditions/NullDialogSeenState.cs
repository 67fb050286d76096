/*
 * Seen state that answers false for every dialog id, so DialogSeen conditions never hold.
 */
namespace Dorrovo.Dialog.Conditions
{
    public sealed class NullDialogSeenState : IDialogSeenState
    {
        public bool IsSeen(string dialogId) => false;
    }
}
