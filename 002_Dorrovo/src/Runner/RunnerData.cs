/*
 * Plain holder that bundles the player's controller, map view, counters and health so they can be
 * passed around together.
 */
namespace Dorrovo.Runner
{
    public sealed class RunnerData
    {
        public RunnerPlayerController Player;
        public RunnerMapView Map;
        public RunnerCounters Counters;
        public RunnerHealthController Health;
    }
}
