/*
 * Model for spoken content: DialogRunner shows a ReplicaNode's lines one after another, then moves
 * to NextNodeId. Each line's CsvId and Text feed DialogSeenService's content hash, so editing
 * either one clears a seen flag. CharacterId and Animations do not affect that hash.
 */
namespace Dorrovo.Dialog.Model
{
    public sealed class ReplicaNode : DialogNodeBase
    {
        public readonly ReplicaLine[] Lines;
        public readonly string NextNodeId;

        public ReplicaNode(string nodeId, ReplicaLine[] lines, string nextNodeId) : base(nodeId)
        {
            Lines = lines;
            NextNodeId = nextNodeId;
        }
    }

    public sealed class ReplicaLine
    {
        public readonly string CsvId;
        public readonly string CharacterId;
        public readonly string Text;
        public readonly CharacterAnimation[] Animations;

        public ReplicaLine(string csvId, string characterId, string text,
                           CharacterAnimation[] animations)
        {
            CsvId = csvId;
            CharacterId = characterId;
            Text = text;
            Animations = animations;
        }
    }
}
