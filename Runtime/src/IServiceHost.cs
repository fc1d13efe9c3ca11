using Runtime.Info;

/// <summary>
/// What the service learned about its host at start: device identity, brand, feature flags,
/// the web modules to load, the default servers and the Linux host kind.
/// </summary>
internal interface IServiceHost
{
    DeviceIdentity GetConfig();

    VendorInfo GetVendorInfo();

    VendorInfo Branding();

    RuntimeHostTypeEnum GetPlatform();

    FeatureFlags2 GetFeatureFlags();

    FlagSet GetWebModules();

    StringPair GetServerEntry();

    ScanRecord GetFolderPaths();

    bool HasLinuxDataDir { get; }

    bool IsLinuxPanel { get; }

    bool IsUbiquityRouter { get; }
}

internal static class RuntimeHostTypeExtensions
{
    /// <summary>
    /// A known device model is embedded hardware; the generic platform is a plain PC.
    /// </summary>
    public static bool IsEmbedded(this RuntimeHostTypeEnum hostType) => hostType != RuntimeHostTypeEnum.GenericPlatform;
}
