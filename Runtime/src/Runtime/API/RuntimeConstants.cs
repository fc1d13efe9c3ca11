namespace Runtime.API;

/// <summary>Version and registry names the web API reads.</summary>
internal static class RuntimeConstants
{
    public static readonly string PRODUCT_VERSION = VersionInfo.VersionText;

    /// <summary>The service's registry key below the hive.</summary>
    public static readonly string REGISTRY_LM_PATH =
        BrandingResources.AppResources.RuntimeRegistryKey[(BrandingResources.AppResources.RuntimeRegistryKey.IndexOf('\\') + 1)..];

    public const string FILE_TRANSFER_REGISTRY_KEY = "FileTransferRestricted";
    public const string PROCESS_MEMORY_REGISTRY_KEY = "ProcessMemoryRestricted";
    public const string VALUE_ON = "1";
    public const string VALUE_OFF = "0";
}
