namespace Dorrovo.Dialog.Model
{
    /// <summary>
    /// Terminal node. Running this node ends the current dialog execution.
    /// </summary>
    public sealed class EndNode : DialogNodeBase
    {
        /// <summary>
        /// Carries no data. The runner returns as soon as it reaches one.
        /// </summary>
        public EndNode(string nodeId) : base(nodeId) { }
    }
}
