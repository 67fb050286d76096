/*
 * Applies an obstacle's effect to the given runner player controller.
 */
namespace Dorrovo.Runner
{
    public interface IRunnerObstacleEffect
    {
        void Apply(RunnerPlayerController player);
    }
}
