namespace Runtime.RequestRateLimiter.Trackers;

/// <summary>
/// Provides current time.
/// </summary>
public interface ICurrentTimeProvider
{
    /// <summary>
    /// Gets current time as universal time
    /// </summary>
    /// <returns>Current UTC time</returns>
    DateTime GetCurrentUtcTime();
}
