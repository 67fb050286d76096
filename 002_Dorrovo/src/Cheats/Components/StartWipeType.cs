/*
 * Wipe modes None, Single and Always, in order 0 to 2.
 */
namespace Dorrovo.Cheats.Components
{
    public enum StartWipeType
    {
        None,
        Single,
        Always,
    }
}
