/*
 * Model for a player choice: a ChoiceNode holds its options in array order, and each option
 * carries text, an optional condition string and the node to jump to. DialogRunner shows only the
 * options whose condition is null or evaluates true.
 */
namespace Dorrovo.Dialog.Model
{
    public sealed class ChoiceNode : DialogNodeBase
    {
        public readonly ChoiceOption[] Options;

        public ChoiceNode(string nodeId, ChoiceOption[] options) : base(nodeId)
        {
            Options = options;
        }
    }

    public sealed class ChoiceOption
    {
        public readonly string CsvId;
        public readonly string Text;
        public readonly string Condition;
        public readonly string NextNodeId;

        public ChoiceOption(string csvId, string text, string condition, string nextNodeId)
        {
            CsvId = csvId;
            Text = text;
            Condition = condition;
            NextNodeId = nextNodeId;
        }
    }
}
