using System.Collections.Generic;

namespace Runtime.FileExplorer;

/// <summary>
/// Used where removable storage is not supported: no path counts as removable and the device list
/// is always empty.
/// </summary>
public class NopRemovableDeviceStorageStrategy : IRemovableDeviceStorageStrategy
{
    public bool IsRemovableDevice(string path) => false;

    public IReadOnlyCollection<MountedDeviceInfo> GetRemovableDevices() => [];

    public void LoadRemovableDevices()
    {
    }
}
