namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// Leaves modes unchanged on platforms where no fixing applies.
/// </summary>
public class NopOptixFilePermissionsFixer : IOptixFilePermissionsFixer
{
    public void FixFilePermission(string filePath)
    {
    }

    public void FixFolderPermission(string folderPath)
    {
    }
}
