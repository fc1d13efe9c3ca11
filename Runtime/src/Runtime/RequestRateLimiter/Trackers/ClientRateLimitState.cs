/*
 * Per-key counters for the rate limiter: requests so far, blocks so far, and when the current
 * block ends.
 */
using System;

namespace Runtime.RequestRateLimiter.Trackers
{
    public class ClientRateLimitState
    {
        int _requestCount;
        int _blockCount;
        DateTime _blockPeriodEndMoment;

        public ClientRateLimitState(int requestCount)
        {
            RequestCount = requestCount;
            BlockCount = 0; // A new client has not been blocked yet.
            // DateTime.MinValue is earlier than any current time, so a new client is not blocked.
            BlockPeriodEnd = DateTime.MinValue;
        }

        public int RequestCount { get => _requestCount; set => _requestCount = value; }

        public int BlockCount { get => _blockCount; set => _blockCount = value; }

        public DateTime BlockPeriodEnd { get => _blockPeriodEndMoment; set => _blockPeriodEndMoment = value; }

        public bool IsBlocked(DateTime currentMoment)
        {
            // The end time itself counts as unblocked, because the comparison is strict.
            return currentMoment < BlockPeriodEnd;
        }
    }
}
