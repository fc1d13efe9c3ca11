using Microsoft.Win32;
using Runtime.API;

/// <summary>
/// The UEC component (USB devices shared over the network), a Windows component installed apart
/// from the service. This part tells whether it is there and which version; elsewhere it is never
/// usable. The USB sharing calls of the component belong to the same class (partial).
/// </summary>
internal static partial class UecInstallation
{
    /// <summary>Registry key (below HKLM) where the component records its version.</summary>
    private static readonly string InstallKey = RuntimeConstants.REGISTRY_LM_PATH + @"\Uec";

    public static bool CanBeUsed => OptionalFeatures.IsManageUecInstallationAvailable;

    public static bool IsInstalled => InstalledVersion > 0;

    public static int InstalledVersion =>
        OperatingSystem.IsWindows() && Registry.LocalMachine.OpenSubKey(InstallKey)?.GetValue("Version") is int version ? version : 0;
}
