/*
 * Model for an automatic branch: DialogRunner tests the branches in array order and follows the
 * first one that passes. A branch without a condition returns at once, so if it is placed first it
 * shadows every branch after it.
 */
namespace Dorrovo.Dialog.Model
{
    public sealed class ConditionNode : DialogNodeBase
    {
        public readonly ConditionBranch[] Branches;

        public ConditionNode(string nodeId, ConditionBranch[] branches) : base(nodeId)
        {
            Branches = branches;
        }
    }

    public sealed class ConditionBranch
    {
        public readonly string CsvId;
        public readonly string Condition;   // null = default branch
        public readonly string NextNodeId;

        public ConditionBranch(string csvId, string condition, string nextNodeId)
        {
            CsvId = csvId;
            Condition = condition;
            NextNodeId = nextNodeId;
        }
    }
}
