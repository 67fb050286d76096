/*
 * Marks a window as transparent or not; None is the zero default.
 */
namespace Dorrovo.Windows.Core
{
    public enum WindowTransparencyType
    {
        None,
        Transparent
    }
}
