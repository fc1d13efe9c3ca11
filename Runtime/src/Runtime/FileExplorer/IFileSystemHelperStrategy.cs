using System.Collections.Generic;

namespace Runtime.FileExplorer;

/// <summary>
/// The platform's rules for file transfer: which paths a supervisor may reach, which entries are
/// special, where the temporary folder is and which removable devices are mounted.
/// </summary>
public interface IFileSystemHelperStrategy
{
    bool IsPathAccessibleByFileTransfer(string path);
    bool IsSpecialFSEntry(string path);
    string GetAndCreateSystemTemporaryDirectory();
    IRemovableDeviceStorageStrategy GetExternalStorageHelper();
    bool IsDriveBlockedByFileTransfer(string driveName);
    FolderShortcut GetAccessibleFolderShortcuts();
}

public interface IFileSystemHelperStrategyFactory
{
    IFileSystemHelperStrategy MakeFileSystemHelperStrategy();
}

public interface IRemovableDeviceStorageStrategy
{
    bool IsRemovableDevice(string path);
    IReadOnlyCollection<MountedDeviceInfo> GetRemovableDevices();
    void LoadRemovableDevices();
}

/// <summary>
/// Lists the entries of one folder.
/// </summary>
public interface IFolderContentsSource
{
    IReadOnlyList<Model.FolderContentItem> GetFolderContents();
}

/// <summary>
/// The folders offered to a supervisor as shortcuts.
/// </summary>
public record FolderShortcut(IReadOnlyList<string> Paths);

/// <summary>
/// Linux locations removable media are looked up with: findmnt lists one target per line.
/// </summary>
public static class LinuxPathConstants
{
    public const string RootMount = "/media";
    public const string FindmntPath = "/usr/bin/findmnt";
    public const string FindmntArgs = "-rn -o TARGET";
}
