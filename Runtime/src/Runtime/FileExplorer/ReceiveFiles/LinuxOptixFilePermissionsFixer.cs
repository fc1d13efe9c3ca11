using System;
using System.IO;
using System.Runtime.Versioning;
using Serilog;

namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// Adjusts Unix modes only for paths under the /www/ web folder; all other paths are left
/// untouched.
/// </summary>
[SupportedOSPlatform("linux")]
public class LinuxOptixFilePermissionsFixer : IOptixFilePermissionsFixer
{
    public void FixFilePermission(string filePath)
    {
        // rw-rw-r--: owner and group can edit, others can only read.
        TryFixOptixPermissions(filePath,
            UnixFileMode.UserRead | UnixFileMode.UserWrite |
            UnixFileMode.GroupRead | UnixFileMode.GroupWrite |
            UnixFileMode.OtherRead);
    }

    public void FixFolderPermission(string folderPath)
    {
        // The /www/ root itself gets rwxrwx--- so others cannot list it; subfolders get rwxrwxr-x.
        // The comparison is exact, so "/www" without the slash takes the second branch.
        var permissions = folderPath == "/www/"
            ? UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute |
              UnixFileMode.GroupRead | UnixFileMode.GroupWrite | UnixFileMode.GroupExecute
            : UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute |
              UnixFileMode.GroupRead | UnixFileMode.GroupWrite | UnixFileMode.GroupExecute |
              UnixFileMode.OtherRead | UnixFileMode.OtherExecute;
        TryFixOptixPermissions(folderPath, permissions);
    }

    private static void TryFixOptixPermissions(string path, UnixFileMode permissions)
    {
        // Ordinal prefix check, so the case must match and the trailing slash is required.
        if (!path.StartsWith("/www/", StringComparison.Ordinal))
        {
            return;
        }

        try
        {
            File.SetUnixFileMode(path, permissions);
        }
        catch (Exception exception)
        {
            Log.Logger.Error(exception, "Failed to fix permission for path: " + path);
        }
    }
}
