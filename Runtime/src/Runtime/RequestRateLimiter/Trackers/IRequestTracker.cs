namespace Runtime.RequestRateLimiter.Trackers;

/// <summary>
/// Tracking component that saves the information about requests over time.
/// </summary>
public interface IRequestTracker
{
    /// <summary>
    /// Checks whether the key is currently blocked or not.
    /// </summary>
    /// <param name="key">Key that will be checked.</param>
    /// <returns>True, if the key is currently blocked;
    /// otherwise, false.</returns>
    bool IsBlocked(string key);

    /// <summary>
    /// Records request time for the specified key.
    /// </summary>
    /// <param name="key">Key of the record.</param>
    void RecordRequest(string key);

    /// <summary>
    /// Removes record for the given key.
    /// </summary>
    /// <param name="key">Key that record will be removed.</param>
    void RemoveEntry(string key);

    /// <summary>
    /// Gets remaining block time for the key.
    /// </summary>
    /// <param name="key">Key of the record.</param>
    /// <returns>Remaining block time in seconds. If the key has expired, returns 0.</returns>
    int GetRemainingBlockTimeInSeconds(string key);
}
