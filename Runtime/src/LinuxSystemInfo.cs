/*
 * On Linux, reports total and available memory by passing both out values straight through to
 * SystemHelper.GetMemoryInfo.
 */
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal sealed class LinuxSystemInfo : IRangeProvider
{
    public void GetRange(out ulong total, out ulong available)
    {
        SystemHelper.GetMemoryInfo(out total, out available);
    }
}
