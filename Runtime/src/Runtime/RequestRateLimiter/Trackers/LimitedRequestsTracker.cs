/*
 * Counts requests per key in a size-limited memory cache and blocks a key once its count reaches
 * the limit. Each block sets an end time from the block-time calculator, using the base time, the
 * number of blocks so far and the maximum. IsBlocked and GetRemainingBlockTimeInSeconds compare
 * that end time with the injected clock. RemoveEntry clears the key.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System;

namespace Runtime.RequestRateLimiter.Trackers
{
    public class LimitedRequestsTracker : IRequestTracker
    {
        int _maxRequestsBeforeBlock;
        int _baseBlockTimeInSeconds;
        int _cacheRetentionInHours;
        int _maxBlockTimeInMinutes;

        IBlockTimeCalculator _blockTimeCalculator;
        ICurrentTimeProvider _currentTimeProvider;
        ILogger _logger;
        readonly MemoryCache _cache;

        public LimitedRequestsTracker(int maxRequestsBeforeBlock, int baseBlockTimeInSeconds,
            int cacheRetentionInHours, int maxBlockTimeInMinutes,
            IBlockTimeCalculator blockTimeCalculator, ICurrentTimeProvider currentTimeProvider,
            ILogger logger)
        {
            _maxRequestsBeforeBlock = maxRequestsBeforeBlock;
            _baseBlockTimeInSeconds = baseBlockTimeInSeconds;
            _cacheRetentionInHours = cacheRetentionInHours;
            _maxBlockTimeInMinutes = maxBlockTimeInMinutes;
            _blockTimeCalculator = blockTimeCalculator;
            _currentTimeProvider = currentTimeProvider;
            _logger = logger;

            // Each entry is added with Size 1, so SizeLimit caps the cache at 5,000 keys.
            // CompactionPercentage sets what share of entries is evicted when the cache compacts.
            _cache = new MemoryCache(new MemoryCacheOptions
            {
                SizeLimit = 5_000,
                CompactionPercentage = 0.8
            });
        }

        public bool IsBlocked(string key)
        {
            // Unknown or expired keys are never blocked.
            if (_cache.TryGetValue(key, out ClientRateLimitState state))
                return state.IsBlocked(_currentTimeProvider.GetCurrentUtcTime());

            return false;
        }

        public void RecordRequest(string key)
        {
            // A first request only creates the entry with count 1. With a limit of 1 or less, the
            // block therefore starts on the second request.
            if (!_cache.TryGetValue(key, out ClientRateLimitState state))
            {
                // Add new key
                state = new ClientRateLimitState(requestCount: 1);

                _cache.Set(key, state,
                    new MemoryCacheEntryOptions
                    {
                        Size = 1,
                        AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheRetentionInHours)
                    });
                return;
            }

            // The count is raised before the comparison. With a limit of 3, the second request
            // gives 2 and returns, and the third gives 3 and blocks.
            if (++state.RequestCount < _maxRequestsBeforeBlock)
            {
                // nothing to do
                return;
            }

            // block the client
            state.BlockCount++;
            // BlockCount is raised first, so the first block passes 1 to the calculator. With a 60
            // s base, that is 60 s from now, and the second block is 120 s.
            state.BlockPeriodEnd =
                _currentTimeProvider
                    .GetCurrentUtcTime()
                    .AddSeconds(
                        _blockTimeCalculator
                            .GetBlockTimeInSeconds(_baseBlockTimeInSeconds, state.BlockCount,
                                _maxBlockTimeInMinutes));

            // Update cache
            _cache.Set(key, state,
                 new MemoryCacheEntryOptions
                 {
                     Size = 1,
                     AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheRetentionInHours)
                 });


            // Removes "ip_" and every "A" from the key before the key is logged.
            string ipAddress = key.Replace("ip_", string.Empty).Replace("A", string.Empty);
            _logger.LogWarning("Client with IP {IP} has been blocked after {RequestCount} unsuccessful attempts. Block will last to {BlockPeriodEnd}",
                ipAddress, state.RequestCount, state.BlockPeriodEnd);
        }

        public int GetRemainingBlockTimeInSeconds(string key)
        {
            if (!_cache.TryGetValue(key, out ClientRateLimitState state))
                return 0;

            DateTime currentTime = _currentTimeProvider.GetCurrentUtcTime();

            if (!state.IsBlocked(currentTime))
                return 0;

            // Rounds up, so 0.2 s left reports as 1 and a blocked key never reports 0.
            return (int)Math.Ceiling((state.BlockPeriodEnd - currentTime).TotalSeconds);
        }

        public void RemoveEntry(string key)
        {
            // Removing the key resets its counts, so its next request starts again at 1 and is not
            // blocked.
            _cache.Remove(key);
        }
    }
}
