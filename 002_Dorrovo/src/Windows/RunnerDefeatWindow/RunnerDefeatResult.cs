/*
 * Choices after a runner defeat; None is the zero default value.
 */
namespace Dorrovo.Windows.RunnerDefeatWindow
{
    public enum RunnerDefeatResult
    {
        None,
        Restart,
        Menu
    }
}
