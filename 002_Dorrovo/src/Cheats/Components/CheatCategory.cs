/*
 * Cheat groups; Items is pinned to 3, so Dialog is 4 and Runner is 5.
 */
namespace Dorrovo.Cheats.Components
{
    public enum CheatCategory
    {
        All,
        Common,
        Items = 3,
        Dialog,
        Runner
    }
}
