namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// Factory used to make IOptixFilePermissionsFixer objects.
/// </summary>
public interface IOptixFilePermissionsFixerFactory
{
    /// <summary>
    /// Makes optix file permission fixer object.
    /// </summary>
    /// <returns>IOptixFilePermissionsFixer.</returns>
    IOptixFilePermissionsFixer MakeOptixFilePermissionsFixer();
}
