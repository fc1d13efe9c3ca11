using BrandingResources;

/// <summary>
/// Where this (64-bit) installation of the service lives on Windows.
/// </summary>
internal sealed class LocalDataStore
{
    private static readonly LocalDataStore Instance = new LocalDataStore();

    public static LocalDataStore GetInstance() => Instance;

    public string GetBaseDirectory() => AppContext.BaseDirectory;

    public string GetPrimaryFilePath() => Path.Combine(GetBaseDirectory(), AppResources.RuntimeAppName + ".exe");
}
