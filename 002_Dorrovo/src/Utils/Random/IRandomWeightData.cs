/*
 * Pairs a value with a float weight; out T allows covariant use across value types.
 */
namespace Dorrovo.Utils.Random
{
    public interface IRandomWeightData<out T>
    {
        T RandomValue { get; }
        float RandomWeight { get; }
    }
}
