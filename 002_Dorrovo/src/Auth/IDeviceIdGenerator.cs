/*
 * Source of a random GUID string through GetRandomGuid.
 */
namespace Dorrovo.Auth
{
    public interface IDeviceIdGenerator
    {
        string GetRandomGuid();
    }
}
