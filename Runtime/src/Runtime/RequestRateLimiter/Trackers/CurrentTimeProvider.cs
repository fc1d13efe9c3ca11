/*
 * Supplies the current UTC time, so trackers can be given another clock.
 */
using System;

namespace Runtime.RequestRateLimiter.Trackers
{
    public class CurrentTimeProvider : ICurrentTimeProvider
    {
        public DateTime GetCurrentUtcTime()
        {
            return DateTime.UtcNow;
        }
    }
}
