namespace Dorrovo.Windows.Core.ViewFactory
{
    /// <summary>
    /// Bound for the views' addresses; it holds nothing yet.
    /// </summary>
    public sealed class ViewAddress
    {
    }
}
