/*
 * Internal fade phases; Showed is zero, so it is the default value.
 */
namespace Dorrovo.Windows.FadeEffect
{
    internal enum FadeState
    {
        Showed,
        Hiding,
        Hidden,
        Showing
    }
}
