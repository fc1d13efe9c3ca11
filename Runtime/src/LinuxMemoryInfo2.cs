using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal sealed class LinuxMemoryInfo2 : IRangeProvider2
{
    /// <summary>
    /// Fills both out values from SystemHelper.GetDiskSpace.
    /// </summary>
    public void GetRange(out ulong availableRam, out ulong availableSwap)
    {
        SystemHelper.GetDiskSpace(out availableRam, out availableSwap);
    }
}
