using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// One process in a monitor snapshot. CpuUsage is the share of the machine's CPU scaled by 10000.
/// </summary>
internal struct ProcessInfo
{
    public int CpuUsage;
    public int ProcessId;
    public long MemoryBytes;
    public string Name;
}

/// <summary>
/// Per-process CPU and memory sampling; ProcessCpuMonitor reads /proc on Linux, ProcessMonitor the
/// Toolhelp snapshot on Windows (whose native calls are declared here).
/// </summary>
internal abstract class ProcessMonitorBase
{
    private System.TimeSpan _lastCpuTime;
    private long _lastTimestamp;

    public abstract List<ProcessInfo> GetSnapshot();

    public abstract string GetProcessName(int processId);

    public abstract void Reset();

    /// <summary>
    /// CPU use of this process since the previous call, in percent of all processors; the first call
    /// gives 0.
    /// </summary>
    public virtual double GetCpuUsagePercent()
    {
        System.TimeSpan cpuTime = Process.GetCurrentProcess().TotalProcessorTime;
        long now = Stopwatch.GetTimestamp();
        double result = _lastTimestamp == 0 ? 0
            : (cpuTime - _lastCpuTime).TotalSeconds / Stopwatch.GetElapsedTime(_lastTimestamp, now).TotalSeconds / System.Environment.ProcessorCount * 100;
        _lastCpuTime = cpuTime;
        _lastTimestamp = now;
        return result;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct ProcessEntry32
    {
        public uint Size;
        public uint Usage;
        public uint ProcessId;
        public System.IntPtr DefaultHeapId;
        public uint ModuleId;
        public uint Threads;
        public uint ParentProcessId;
        public int PriorityClassBase;
        public uint Flags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ExeFile;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    protected static extern System.IntPtr CreateToolhelp32Snapshot(uint flags, uint processId);

    [DllImport("kernel32.dll", EntryPoint = "Process32FirstW", CharSet = CharSet.Unicode)]
    protected static extern uint Process32First(System.IntPtr snapshot, ref ProcessEntry32 entry);

    [DllImport("kernel32.dll", EntryPoint = "Process32NextW", CharSet = CharSet.Unicode)]
    protected static extern uint Process32Next(System.IntPtr snapshot, ref ProcessEntry32 entry);

    [DllImport("kernel32.dll")]
    protected static extern bool CloseHandle(System.IntPtr handle);

    [DllImport("kernel32.dll", SetLastError = true)]
    protected static extern System.IntPtr OpenProcess(uint access, bool inheritHandle, uint processId);

    [DllImport("kernel32.dll")]
    protected static extern bool GetProcessTimes(System.IntPtr process, out long creationTime, out long exitTime, out long kernelTime, out long userTime);
}
