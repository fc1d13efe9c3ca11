/*
 * Limits failed attempts per key with an in-memory tracker. A success clears the key's record, and
 * a failure adds to its count.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Runtime.RequestRateLimiter.Trackers;

namespace Runtime.RequestRateLimiter
{
    public class IPBruteForceChecker : IBruteForceChecker
    {
        /// <summary>
        /// With these settings the first and second failures only count. The third blocks the key
        /// for 60 s, and every later failure blocks it again with double the time (120 s, 240 s,
        /// …), capped at 45 minutes. An entry is dropped one hour after it was last written.
        /// </summary>
        readonly LimitedRequestsTracker FailedAttemptsTracker =
            new(
                maxRequestsBeforeBlock: 3,
                baseBlockTimeInSeconds: 60,
                cacheRetentionInHours: 1,
                maxBlockTimeInMinutes: 45,
                blockTimeCalculator: new ExponentialBlockTimeCalculator(),
                currentTimeProvider: new CurrentTimeProvider(),
                logger: Program.ServiceProvider.GetService<ILogger<LimitedRequestsTracker>>());

        public bool IsAttemptAllowed(Attempt attempt)
        {
            return !FailedAttemptsTracker.IsBlocked(attempt.Key);
        }

        public void RecordAttempt(Attempt attempt)
        {
            if (attempt.Succeeded)
            {
                // A success removes the whole entry, which clears both the failure count and any
                // active block.
                ResetAttempts(attempt);
                return;
            }
            RecordAttemptFailed(attempt);
        }

        public void ResetAttempts(Attempt attempt)
        {
            FailedAttemptsTracker.RemoveEntry(attempt.Key);
        }

        void RecordAttemptFailed(Attempt attempt)
        {
            FailedAttemptsTracker.RecordRequest(attempt.Key);
        }
    }
}
