using System.Collections.Concurrent;
using System.Runtime.Versioning;
using Runtime.FileExplorer;

[SupportedOSPlatform("linux")]
internal sealed class LinuxFileSystemHelperStrategyFactory : IFileSystemHelperStrategyFactory
{
    private IServiceHost configuration;
    public LinuxFileSystemHelperStrategyFactory(IServiceHost configuration)
    {
        this.configuration = configuration;
    }

    public IFileSystemHelperStrategy MakeFileSystemHelperStrategy()
    {
        var removableDeviceStorageStrategy = GetRemovableDeviceStorageStrategy(configuration);
        return new LinuxFileSystemHelperStrategy(removableDeviceStorageStrategy);
    }

    /// <summary>
    /// When Linux is not active, removable storage is turned off with a no-op strategy. Otherwise
    /// every helper shares the same singleton instance.
    /// </summary>
    private static IRemovableDeviceStorageStrategy GetRemovableDeviceStorageStrategy(IServiceHost configuration)
    {
        if (configuration.IsLinuxPanel == false)
        {
            return new NopRemovableDeviceStorageStrategy();
        }

        return LinuxRemovableDeviceStorageStrategy.Instance;
    }
}
