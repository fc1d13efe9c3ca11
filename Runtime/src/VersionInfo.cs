using System.Reflection;

/// <summary>
/// The service's own version, from its assembly.
/// </summary>
internal static class VersionInfo
{
    public static Version Version => Assembly.GetExecutingAssembly().GetName().Version ?? new Version(0, 0, 0, 0);

    public static string VersionText => Version.ToString();

    public static long VersionNumber => new ZENSATIA.Common.ZENSATIAVersion(Version.Major, Version.Minor, Math.Max(Version.Build, 0), Math.Max(Version.Revision, 0)).ToNumber();
}
