namespace Runtime.RequestRateLimiter;

/// <summary>
/// <para>
/// <i>Runtime application component</i>
/// </para>
/// Provides brute force check.
/// <para>
/// Causes a block on the related request and prevents it from happening for a period of time
/// after exceeding the maximum attempting.
/// </para>
/// </summary>
public interface IBruteForceChecker
{
    /// <summary>
    /// Checks whether an attempting is allowed for the specified key.
    /// </summary>
    /// <param name="key">Key of the attempt</param>
    /// <returns>True, if the attempt is allowed; otherwise, false.</returns>
    bool IsAttemptAllowed(Attempt key);

    /// <summary>
    /// Records failed attempt for the specified key.
    /// </summary>
    /// <param name="key">Key of the attempt</param>
    void RecordAttempt(Attempt key);

    /// <summary>
    /// Resets the failed attempting record for the specified key.
    /// </summary>
    /// <param name="key">Key of the attempt</param>
    void ResetAttempts(Attempt key);
}
