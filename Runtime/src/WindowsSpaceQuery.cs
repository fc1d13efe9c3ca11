using System.IO;
using System.Runtime.Versioning;

/// <summary>
/// Windows counterpart of LinuxMemoryInfo2: free and total space of the drive holding the temp path.
/// </summary>
[SupportedOSPlatform("windows")]
internal sealed class WindowsSpaceQuery : IRangeProvider2
{
    public void GetRange(out ulong available, out ulong total)
    {
        var drive = new DriveInfo(Path.GetTempPath());
        available = (ulong)drive.AvailableFreeSpace;
        total = (ulong)drive.TotalSize;
    }
}
