namespace Runtime.RequestRateLimiter.Trackers;

/// <summary>
/// Works out how long a key stays blocked. The time grows with blockCount from a base given in
/// seconds and is capped by a maximum given in minutes, so the result must be converted back to
/// seconds.
/// </summary>
public interface IBlockTimeCalculator
{
    /// <summary>
    /// Calculates block time with factoring block count.
    /// </summary>
    /// <param name="baseBlockTimeInSeconds">A base value of block time in seconds.</param>
    /// <param name="blockCount">Count of blocking.</param>
    /// <param name="maxBlockTimeInMinutes">Maximum value of block time in minutes.</param>
    /// <returns>Block time in seconds.</returns>
    int GetBlockTimeInSeconds(int baseBlockTimeInSeconds, int blockCount, int maxBlockTimeInMinutes);
}
