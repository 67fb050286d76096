/*
 * Declares an empty World type that the factory creates and the provider holds.
 */
namespace Dorrovo.Worlds
{
    public sealed class World
    {
    }
}
