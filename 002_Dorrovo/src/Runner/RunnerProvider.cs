/*
 * Holds one current RunnerData; TryGetRunner returns false while none is set or after Clear.
 */
namespace Dorrovo.Runner
{
    public sealed class RunnerProvider
    {
        private RunnerData _runner;

        public void SetRunner(RunnerData runner) =>
            _runner = runner;

        public bool TryGetRunner(out RunnerData runner)
        {
            runner = _runner;
            return _runner != null;
        }

        public void Clear() =>
            _runner = null;
    }
}
