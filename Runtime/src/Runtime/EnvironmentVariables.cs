namespace Runtime;

/// <summary>
/// Facts about the build the service runs from.
/// </summary>
internal static class EnvironmentVariables
{
#if DEBUG
    public static bool IsRelease => false;
#else
    public static bool IsRelease => true;
#endif
}
