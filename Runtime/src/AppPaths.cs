using BrandingResources;

/// <summary>
/// The service's folders. Windows uses the common and local application data folders; Linux
/// takes them from AppDataPaths.
/// </summary>
internal static class AppPaths
{
    private static readonly string CommonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    private static readonly string LocalData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

    public static string BaseFolder => AppContext.BaseDirectory;

    public static string ApplicationDataPath => OperatingSystem.IsLinux() ? AppDataPaths.ConfigPath : Path.Combine(CommonData, AppResources.RelativeApplicationDataPath);

    public static string ApplicationCachePath => OperatingSystem.IsLinux() ? AppDataPaths.CachePath : Path.Combine(LocalData, AppResources.RelativeApplicationDataPath);

    public static string ApplicationSettingsPath => Path.Combine(ApplicationDataPath, "Settings");

    public static string CompanyStatePath => OperatingSystem.IsLinux() ? AppDataPaths.PlatformDirectory : Path.Combine(CommonData, AppResources.CompanyName);

    public static string CompanyCachePath => Path.Combine(OperatingSystem.IsLinux() ? AppDataPaths.CachePath : LocalData, AppResources.CompanyName);

    public static string TrustStorePath => Path.Combine(ApplicationDataPath, "TrustStore");

    public static string TempProductPath => Path.Combine(Path.GetTempPath(), AppResources.ProductName);

    public static string DevPath => "/dev";

    public static string LockFilePath => OperatingSystem.IsLinux() ? AppDataPaths.LockFilePath : Path.Combine(CompanyStatePath, AppResources.RuntimeAppName + ".lock");
}
