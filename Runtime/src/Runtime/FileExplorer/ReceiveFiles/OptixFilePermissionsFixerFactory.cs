namespace Runtime.FileExplorer.ReceiveFiles;

public class OptixFilePermissionsFixerFactory : IOptixFilePermissionsFixerFactory
{
    /// <summary>
    /// Always hands out the no-op fixer, so the Linux fixer is never produced here.
    /// </summary>
    public IOptixFilePermissionsFixer MakeOptixFilePermissionsFixer()
    {
        return new NopOptixFilePermissionsFixer();
    }
}
