/// <summary>
/// Linux proc files IpSupervisor compares interface ids with.
/// </summary>
internal static class PlatformPaths
{
    public const string StatusPath = "/proc/self/status";
    public const string CpuInfoPath = "/proc/cpuinfo";
    public const string MemInfoPath = "/proc/meminfo";
}
