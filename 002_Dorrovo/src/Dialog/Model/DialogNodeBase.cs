/*
 * Common base of all dialog nodes; the runner switches on the concrete subclass, and the seen-hash
 * orders nodes by NodeId.
 */
namespace Dorrovo.Dialog.Model
{
    public abstract class DialogNodeBase
    {
        public readonly string NodeId;

        protected DialogNodeBase(string nodeId)
        {
            NodeId = nodeId;
        }
    }
}
