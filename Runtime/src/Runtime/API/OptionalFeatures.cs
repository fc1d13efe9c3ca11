/*
 * Names the optional features with the strings clients receive and decides for each whether it is
 * usable. Three depend only on running on Windows, while security settings depends on
 * WindowsProcess.IsAdmin.
 */
using System.Runtime.Versioning;

namespace Runtime.API;

public class OptionalFeatures
{
    public const string MANAGE_VPN_ADAPTERS = "ManageVPNAdapters";
    public const string MANAGE_UEC_INSTALLATION = "ManageUecInstallation";
    public const string INTERNET_SHARING = "InternetSharing";
    public const string SECURITY_SETTINGS = "SecuritySettings";

    /// <summary>
    /// SupportedOSPlatformGuard lets the platform analyzer treat code guarded by a true result as
    /// Windows-only.
    /// </summary>
    [SupportedOSPlatformGuard("windows")]
    public static bool IsInternetSharingAvailable => OperatingSystem.IsWindows();

    [SupportedOSPlatformGuard("windows")]
    public static bool IsManageVpnAdaptersAvailable => OperatingSystem.IsWindows();

    [SupportedOSPlatformGuard("windows")]
    public static bool IsManageUecInstallationAvailable => OperatingSystem.IsWindows();

    public static bool IsSecuritySettingsAvailable => WindowsProcess.IsAdmin();
}
