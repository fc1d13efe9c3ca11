namespace ZENSATIA.Common;

/// <summary>
/// A RuntimeUI process was killed but still had not exited.
/// </summary>
public class RuntimeUITerminationFailedException : Exception
{
}
