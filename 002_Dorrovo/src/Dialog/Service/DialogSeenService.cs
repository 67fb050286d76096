/*
 * Keeps the set of dialog ids the player has seen, each paired with a content hash taken when it
 * was marked. DialogService calls InvalidateIfChanged before running a dialog and MarkSeen
 * afterwards, so edited text clears the seen flag the next time the dialog is shown. LoadFrom and
 * WriteTo copy both collections into new ones, so later changes on one side do not reach the
 * other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Model;
using Dorrovo.Dialog.Save;

namespace Dorrovo.Dialog.Service
{
    /// <summary>
    /// Tracks which dialogs have been seen by the player.
    /// Implements <see cref="IDialogSeenState"/> for condition evaluation.
    /// </summary>
    public sealed class DialogSeenService : global::Dorrovo.Dialog.Conditions.IDialogSeenState
    {
        private HashSet<string> _seenIds = new();
        private Dictionary<string, string> _hashes = new();

        public bool IsSeen(string dialogId) => _seenIds.Contains(dialogId);

        public void MarkSeen(DialogData dialog)
        {
            var hash = ComputeHash(dialog);
            _seenIds.Add(dialog.DialogId);
            _hashes[dialog.DialogId] = hash;
        }

        public void InvalidateIfChanged(DialogData dialog)
        {
            if (!_seenIds.Contains(dialog.DialogId))
                return;

            var hash = ComputeHash(dialog);
            // A seen id with no stored hash counts as changed, so both the flag and the hash are
            // removed.
            if (!_hashes.TryGetValue(dialog.DialogId, out var savedHash) || savedHash != hash)
            {
                _seenIds.Remove(dialog.DialogId);
                _hashes.Remove(dialog.DialogId);
            }
        }

        public void LoadFrom(DialogSaveData data)
        {
            _seenIds = new HashSet<string>(data.SeenDialogIds);
            _hashes = new Dictionary<string, string>(data.ContentHashes);
        }

        public void WriteTo(DialogSaveData data)
        {
            data.SeenDialogIds = new HashSet<string>(_seenIds);
            data.ContentHashes = new Dictionary<string, string>(_hashes);
        }

        private static string ComputeHash(DialogData dialog)
        {
            var sb = new StringBuilder();
            sb.Append(dialog.DialogId);

            // Nodes are sorted by NodeId so the result does not depend on dictionary order. Only
            // replica lines and choice options add content; other node kinds add only their id, so
            // changing conditions, commands or next ids leaves the hash the same. Example: dialog
            // "intro" with one replica node "n1" holding line r1 "Hi" builds the string
            // "intro|n1:r1=Hi;".
            foreach (var node in dialog.AllNodes.OrderBy(n => n.NodeId))
            {
                sb.Append('|').Append(node.NodeId).Append(':');

                switch (node)
                {
                    case ReplicaNode replica:
                        foreach (var line in replica.Lines)
                        {
                            sb.Append(line.CsvId).Append('=').Append(line.Text).Append(';');
                        }
                        break;

                    case ChoiceNode choice:
                        foreach (var opt in choice.Options)
                        {
                            sb.Append(opt.CsvId).Append('=').Append(opt.Text).Append(';');
                        }
                        break;
                }
            }

            // The MD5 digest serves as a content fingerprint for comparison and is stored as
            // Base64 text.
            using var md5 = MD5.Create();
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            return System.Convert.ToBase64String(md5.ComputeHash(bytes));
        }
    }
}
