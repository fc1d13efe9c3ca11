using System;

namespace Runtime.RequestRateLimiter.Trackers
{
    /// <summary>
    /// Calculates the block time in an exponential manner.
    /// 
    /// Let's assume default parameters: 
    /// baseBlockTimeInSeconds = 60
    /// maxBlockTimeInMinutes = 45
    /// 
    /// The block time is calculated using the formula: min((60 * 2^(blockCount-1)), 45 * 60)
    ///  This means that:
    /// - On the first block, the client is blocked for 60 seconds.
    /// - On the second consecutive block, the client is blocked for 120 seconds (2 minutes).
    /// - On the third consecutive block, the client is blocked for 240 seconds (4 minutes).
    /// - This exponential growth continues until the block time reaches the maximum limit.
    /// - Once the maximum block time is exceeded, the block period is capped at 45 minutes.
    /// </summary>
    public class ExponentialBlockTimeCalculator : IBlockTimeCalculator
    {
        /// <summary>
        /// With base 60 s: blockCount 1 gives 60 s, 2 gives 120 s, and 6 gives 1920 s. At 7, 3840 s
        /// is capped at 45 min = 2700 s. A blockCount of 0 gives 30 s.
        /// </summary>
        public int GetBlockTimeInSeconds(int baseBlockTimeInSeconds, int blockCount, int maxBlockTimeInMinutes)
        {
            return (int)Math.Min(maxBlockTimeInMinutes * 60, baseBlockTimeInSeconds * Math.Pow(2, blockCount - 1));
        }
    }
}
