/*
 * Immutable value pairing an animation type with the character it targets and an execution mode;
 * ReplicaLine carries an array of these for each line.
 */
namespace Dorrovo.Dialog.Model
{
    public readonly struct CharacterAnimation
    {
        public readonly CharacterAnimationType Type;
        public readonly string CharacterId;
        public readonly DialogExecutionMode Mode;

        public CharacterAnimation(CharacterAnimationType type, string characterId, DialogExecutionMode mode)
        {
            Type = type;
            CharacterId = characterId;
            Mode = mode;
        }
    }
}
