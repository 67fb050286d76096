/*
 * Window lifecycle states, with Unknown as the zero default value.
 */
namespace Dorrovo.Windows.Core
{
    public enum WindowStateType
    {
        Unknown,
        Hidden,
        Showing,
        Showed,
        Hiding
    }
}
