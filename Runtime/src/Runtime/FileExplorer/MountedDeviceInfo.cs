namespace Runtime.FileExplorer;

/// <summary>
/// Root folder of a mounted device.
/// </summary>
public record MountedDeviceInfo(string MountPath)
{
}
