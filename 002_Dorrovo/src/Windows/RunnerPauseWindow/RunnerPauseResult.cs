/*
 * Choices from the runner pause window; None is the zero default value.
 */
namespace Dorrovo.Windows.RunnerPauseWindow
{
    public enum RunnerPauseResult
    {
        None,
        Resume,
        Restart,
        Menu
    }
}
