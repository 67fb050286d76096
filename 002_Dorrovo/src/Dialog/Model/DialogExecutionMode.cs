/*
 * Two execution modes, Await and Parallel, for dialog model entries.
 */
namespace Dorrovo.Dialog.Model
{
    public enum DialogExecutionMode
    {
        Await,
        Parallel
    }
}
