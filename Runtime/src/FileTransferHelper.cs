/*
 * Decides which paths and drives a Windows file transfer may reach, and hands out the folder
 * shortcuts and the removable-device helper. Access is decided by a fixed set of application
 * folders that are refused and by the shortcut profile's two name lists, where secondary names
 * admit a path and primary names block it.
 */
using Runtime.FileExplorer;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;

[SupportedOSPlatform("windows")]
internal sealed class FileTransferHelper : IFileSystemHelperStrategy
{
    private readonly IRemovableDeviceStorageStrategy _removableDeviceStorageStrategy;
    private readonly ShortcutProfile _shortcutProfile;

    /// <summary>
    /// Built once per process from the application folders; any full path beneath one of them is
    /// refused.
    /// </summary>
    private static readonly IReadOnlyCollection<string> forbiddenForFileTransfer = new ReadOnlyArrayList<string>(new[] { AppPaths.TrustStorePath, AppPaths.BaseFolder,
            AppPaths.ApplicationSettingsPath, AppPaths.CompanyStatePath, AppPaths.CompanyCachePath });

    public FileTransferHelper(IRemovableDeviceStorageStrategy removableDeviceStorageStrategy, ShortcutProfile shortcutProfile)
    {
        _removableDeviceStorageStrategy = removableDeviceStorageStrategy;
        _shortcutProfile = shortcutProfile;
    }

    public bool IsPathAccessibleByFileTransfer(string path)
    {
        // The product temp folder is admitted by exact string match before the refused-folder
        // check, so it stays reachable even if it lies under one of those folders.
        if (path == AppPaths.TempProductPath) return true;
        // The full path is compared without letter case, as Windows compares paths; a sibling
        // folder that shares a name prefix also matches.
        string fullPath = System.IO.Path.GetFullPath(path);
        if (forbiddenForFileTransfer.Any(folder => fullPath.StartsWith(folder, System.StringComparison.OrdinalIgnoreCase))) return false;
        // Secondary names are tested before primary ones, so a path starting with both is allowed;
        // both tests use the path as given, not the full path.
        if (_shortcutProfile.GetSecondaryNames().Any(path.StartsWith)) return true;
        if (_shortcutProfile.GetPrimaryNames().Any(path.StartsWith)) return false;
        return true;
    }

    public bool IsSpecialFSEntry(string path)
    {
        // No entry is treated as special.
        return false;
    }

    public string GetAndCreateSystemTemporaryDirectory()
    {
        var systemTempDirectory = AppPaths.TempProductPath;
        if (!System.IO.Directory.Exists(systemTempDirectory)) System.IO.Directory.CreateDirectory(systemTempDirectory);
        return systemTempDirectory;
    }

    public bool IsDriveBlockedByFileTransfer(string drivePath)
    {
        // Uses the same primary-name prefix test as the path check, so paths on a blocked drive
        // are refused unless a secondary name matches.
        return _shortcutProfile.GetPrimaryNames().Any(drivePath.StartsWith);
    }

    public FolderShortcut GetAccessibleFolderShortcuts()
    {
        return _shortcutProfile.GetFolderShortcut();
    }

    public IRemovableDeviceStorageStrategy GetExternalStorageHelper()
    {
        // Reloads the device list on every call before returning the same strategy instance.
        _removableDeviceStorageStrategy.LoadRemovableDevices();
        return _removableDeviceStorageStrategy;
    }
}
