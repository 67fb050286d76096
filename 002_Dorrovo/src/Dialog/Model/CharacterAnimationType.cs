/*
 * Enumerates the kinds of character animation used by the dialog model.
 */
namespace Dorrovo.Dialog.Model
{
    public enum CharacterAnimationType
    {
        Enter,
        Exit,
        Move,
        Shake,
        Dimmed
    }
}
