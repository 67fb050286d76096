/*
 * Exposes the name of the layer something belongs to.
 */
namespace Dorrovo.Windows.Core
{
    public interface IHasLayerInfo
    {
        string GetLayerName();
    }
}
