/*
 * Implements the file system helpers for Linux. It decides whether a path may be used by file
 * transfer, detects special entries by resolving symlinks through libc readlink, prepares the
 * system temp directory, and hands out the removable-device helper. The injected removable-device
 * strategy is shared: path checks query it, and GetExternalStorageHelper reloads its device list
 * before returning it.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Runtime.FileExplorer;

[SupportedOSPlatform("linux")]
public class LinuxFileSystemHelperStrategy : IFileSystemHelperStrategy
{
    private readonly IRemovableDeviceStorageStrategy m_RemovableDeviceStorageHelper;

    public LinuxFileSystemHelperStrategy(IRemovableDeviceStorageStrategy removableDeviceStorageStrategy)
    {
        m_RemovableDeviceStorageHelper = removableDeviceStorageStrategy;
    }

    public bool IsPathAccessibleByFileTransfer(string path)
    {
        // An exact match is accepted before the empty check and before GetFullPath, which throws
        // on empty input.
        if (path == AppDataPaths.ProgramDataPath)
            return true;

        if (string.IsNullOrEmpty(path))
            return false;

        string fullPath = Path.GetFullPath(path);

        // The data paths are compared as full paths too: in this build they are relative to the
        // working directory (for absolute ones GetFullPath changes nothing).
        if (fullPath == Path.GetFullPath(AppDataPaths.ProgramDataPath))
            return true;

        // Paths under the temp directory are accepted only when they are not inside any data path;
        // such paths fall through to the removable-device check.
        if (fullPath.StartsWith(Path.GetFullPath(AppDataPaths.TempPath)))
            if (!AppDataPaths.AllDataPaths.Any(dataPath => fullPath.StartsWith(Path.GetFullPath(dataPath))))
                return true;

        return m_RemovableDeviceStorageHelper.IsRemovableDevice(fullPath);
    }

    [DllImport("libc", SetLastError = true)]
    static extern int readlink(string path, [Out] char[]? buf, int bufsiz);

    public bool IsSpecialFSEntry(string path)
    {
        FileAttributes attr = GetFileAttributes(path);
        // The attributes come from the resolved target, so a link to a regular file reports the
        // file's attributes. An entry counts as special only when none of Normal, Directory or
        // ReadOnly is set.
        bool isEntryLinkOrSpecial = ((attr & FileAttributes.Normal) != FileAttributes.Normal)
                                    && ((attr & FileAttributes.Directory) != FileAttributes.Directory)
                                    && ((attr & FileAttributes.ReadOnly) != FileAttributes.ReadOnly);

        return isEntryLinkOrSpecial;
    }

    private static FileAttributes GetFileAttributes(string filePath)
    {
        return GetFileAttributes(filePath, new HashSet<string>());
    }

    private static FileAttributes GetFileAttributes(string filePath, HashSet<string> visited)
    {
        var fileInfo = new FileInfo(filePath);
        bool isLink = (fileInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;

        // The visited set ends link cycles: a link reached a second time returns its own
        // attributes instead of recursing forever.
        if (isLink && visited.Add(fileInfo.FullName))
        {
            // A relative link target is resolved against the link's own directory; Path.Combine
            // returns an absolute target unchanged.
            string targetPath = Path.Combine(Path.GetDirectoryName(fileInfo.FullName)!, GetSymlinkTargetLinux(fileInfo.FullName));
            return GetFileAttributes(targetPath, visited);
        }

        return fileInfo.Attributes;
    }

    private static string GetSymlinkTargetLinux(string fileName)
    {
        char[] target = new char[1024];
        // readlink writes no terminator, so only the returned length becomes the string. A failure
        // raises the saved errno as a Win32Exception.
        int length = readlink(fileName, target, target.Length);
        if (length == -1) throw new Win32Exception(Marshal.GetLastWin32Error());

        return new string(target, 0, length);
    }

    public string GetAndCreateSystemTemporaryDirectory()
    {
        string directoryPath = SystemHelper.GetTempDirectory();
        if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);

        return directoryPath;
    }

    public IRemovableDeviceStorageStrategy GetExternalStorageHelper()
    {
        // The device list is reloaded on every call, so callers get current devices.
        m_RemovableDeviceStorageHelper.LoadRemovableDevices();
        return m_RemovableDeviceStorageHelper;
    }

    public bool IsDriveBlockedByFileTransfer(string driveName)
    {
        throw new NotImplementedException();
    }

    public FolderShortcut GetAccessibleFolderShortcuts()
    {
        throw new NotImplementedException();
    }
}
