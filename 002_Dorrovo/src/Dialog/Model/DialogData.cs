using System.Collections.Generic;

namespace Dorrovo.Dialog.Model
{
    /// <summary>
    /// Fully parsed dialog ready for execution.
    /// Lazy: conditions are stored as strings, evaluated at runtime.
    /// </summary>
    public sealed class DialogData
    {
        public readonly string DialogId;
        public readonly string StartNodeId;
        public readonly bool CanSkip;
        public readonly string SkipUntilNodeId;

        /// <summary>
        /// Keyed by NodeId. Enumeration order is not fixed, which is why the content hash sorts
        /// nodes.
        /// </summary>
        private readonly Dictionary<string, DialogNodeBase> _nodes;

        /// <summary>All nodes in the dialog. Used for content hash computation.</summary>
        public IEnumerable<DialogNodeBase> AllNodes => _nodes.Values;

        public DialogData(
            string dialogId,
            string startNodeId,
            bool canSkip,
            string skipUntilNodeId,
            Dictionary<string, DialogNodeBase> nodes)
        {
            DialogId = dialogId;
            StartNodeId = startNodeId;
            CanSkip = canSkip;
            SkipUntilNodeId = skipUntilNodeId;
            _nodes = nodes;
        }

        /// <summary>
        /// A null nodeId throws, so callers check for empty ids first.
        /// </summary>
        public bool TryGetNode(string nodeId, out DialogNodeBase node)
            => _nodes.TryGetValue(nodeId, out node);
    }
}
