/*
 * Auto-save interval choices: one minute, five seconds, five minutes, or none.
 */
namespace Dorrovo.Utils.AutoSaveScriptableObjects
{
    public enum AutoSaveType
    {
        Minute1,
        Seconds5,
        Minutes5,
        None
    }
}
