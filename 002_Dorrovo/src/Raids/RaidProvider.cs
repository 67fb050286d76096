/*
 * Holds the current raid, if any, for other services to look up. TryGetRaid returns false before
 * any raid is set and after Clear.
 */
namespace Dorrovo.Raids
{
    public sealed class RaidProvider
    {
        private RaidData _raid;

        public void SetRaid(RaidData raid)
        {
            _raid = raid;
        }

        public bool TryGetRaid(out RaidData raid)
        {
            raid = _raid;
            return _raid != null;
        }

        public void Clear()
        {
            _raid = null;
        }
    }
}
