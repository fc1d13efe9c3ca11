namespace Runtime.FileExplorer.ReceiveFiles;

public class OptixFilePermissionsFixerFactory : IOptixFilePermissionsFixerFactory
{
    /// <summary>
    /// Hands out the Linux fixer on Linux and the no-op fixer elsewhere.
    /// </summary>
    public IOptixFilePermissionsFixer MakeOptixFilePermissionsFixer()
    {
        return OperatingSystem.IsLinux() ? new LinuxOptixFilePermissionsFixer() : new NopOptixFilePermissionsFixer();
    }
}
