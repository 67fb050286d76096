/*
 * Supplies the asset address of a view to preload.
 */
namespace Dorrovo.Windows.Core.ViewFactory
{
    public interface IPreloadViewAddressProvider
    {
        string Address { get; }
    }
}
