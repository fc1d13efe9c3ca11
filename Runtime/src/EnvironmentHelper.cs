using System.Reflection;

/// <summary>
/// Small host helpers: tick counts, the program folder and version, hex and path conversion.
/// </summary>
internal static class EnvironmentHelper
{
    public static int GetTickCount() => Environment.TickCount;

    /// <summary>
    /// A tick count one day in the past, so an interval check against it is due at once.
    /// </summary>
    public static int GetTickCountOneDayAgo() => unchecked(Environment.TickCount - 24 * 60 * 60 * 1000);

    public static string GetBaseDirectory() => AppContext.BaseDirectory;

    public static Version GetExecutingVersion() => Assembly.GetExecutingAssembly().GetName().Version;

    public static byte[] FromHexString(string hex) => Convert.FromHexString(hex);

    public static string ToPlatformPath(string path) => path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
}
