/*
 * Save container that DialogSeenService copies its seen ids and per-dialog content hashes into and
 * out of.
 */
using System;
using System.Collections.Generic;

namespace Dorrovo.Dialog.Save
{
    [Serializable]
    public sealed class DialogSaveData
    {
        public HashSet<string> SeenDialogIds = new();
        public Dictionary<string, string> ContentHashes = new();
    }
}
