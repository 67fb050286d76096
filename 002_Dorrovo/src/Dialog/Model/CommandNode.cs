namespace Dorrovo.Dialog.Model
{
    /// <summary>
    /// A node that issues one or more commands sequentially.
    /// </summary>
    public sealed class CommandNode : DialogNodeBase
    {
        /// <summary>
        /// Run in array order, each awaited before the next. NextNodeId is followed after the last
        /// one.
        /// </summary>
        public readonly string[] Commands;
        public readonly string NextNodeId;

        public CommandNode(string nodeId, string[] commands, string nextNodeId) : base(nodeId)
        {
            Commands = commands;
            NextNodeId = nextNodeId;
        }
    }
}
