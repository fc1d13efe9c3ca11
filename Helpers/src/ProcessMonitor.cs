/*
 * Samples the running process list through Toolhelp snapshots and keeps each process's CPU share
 * and working set in a Hashtable keyed by process id. Every public method holds syncRoot.
 * GetSnapshot and Reset refresh the table first, while GetProcessName reads only the cached
 * entries. The first Refresh after construction or Reset only records the tick count. The next one
 * fills the table and stores baseline CPU times, so non-zero CPU values appear from the third
 * Refresh onward.
 */
using System.Runtime.InteropServices;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
internal sealed class ProcessMonitor : ProcessMonitorBase
{
    /// <summary>
    /// Per-process state carried between refreshes. isPresent marks entries seen in the current
    /// snapshot, and the previous time fields keep the last user and kernel times.
    /// </summary>
    private sealed class ProcessEntry
    {
        public uint ProcessId;
        public string ProcessName;
        public bool hasBaseline;
        public bool isPresent;
        public double CpuUsage;
        public long MemoryBytes;
        public long PreviousTimeA;
        public long PreviousTimeB;
    }

    private int lastTick;

    private bool firstSample;

    /// <summary>
    /// Keys are boxed uint process ids, so every lookup must use a uint key.
    /// </summary>
    private System.Collections.Hashtable entries;

    private object syncRoot;

    public ProcessMonitor()
    {
        syncRoot = new object();
        firstSample = true;
        entries = new System.Collections.Hashtable();
        // Because firstSample is true, this call only records the starting tick; the table stays
        // empty until the first GetSnapshot.
        Refresh();
    }

    public override System.Collections.Generic.List<ProcessInfo> GetSnapshot()
    {
        object obj = syncRoot;
        try
        {
            System.Threading.Monitor.Enter(obj);
            Refresh();
            System.Collections.Generic.List<ProcessInfo> list = new System.Collections.Generic.List<ProcessInfo>();
            System.Collections.IEnumerator enumerator = entries.Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ProcessEntry entry = (ProcessEntry)enumerator.Current;
                    ProcessInfo item = default(ProcessInfo);
                    // The fraction is scaled by 10000 and truncated: a share of 0.1234, or 12.34
                    // percent, is reported as 1234.
                    item.CpuUsage = (int)(entry.CpuUsage * 10000.0);
                    item.ProcessId = (int)entry.ProcessId;
                    item.MemoryBytes = entry.MemoryBytes;
                    item.Name = entry.ProcessName;
                    list.Add(item);
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return list;
        }
        finally
        {
            System.Threading.Monitor.Exit(obj);
        }
    }

    public override string GetProcessName(int processId)
    {
        object obj = syncRoot;
        try
        {
            System.Threading.Monitor.Enter(obj);
            // The cast to uint is needed because a boxed int never equals a boxed uint key.
            if (entries.ContainsKey((uint)processId))
            {
                return ((ProcessEntry)entries[(uint)processId]).ProcessName;
            }
        }
        finally
        {
            System.Threading.Monitor.Exit(obj);
        }
        // Unknown ids give an empty string. No refresh is done here, so a new process is not found
        // until the next GetSnapshot or Reset.
        return string.Empty;
    }

    public override void Reset()
    {
        object obj = syncRoot;
        try
        {
            System.Threading.Monitor.Enter(obj);
            // With firstSample set, the Refresh below only re-records the tick, and the table is
            // rebuilt on the next GetSnapshot.
            firstSample = true;
            entries.Clear();
            Refresh();
        }
        finally
        {
            System.Threading.Monitor.Exit(obj);
        }
    }

    private void Refresh()
    {
        int tickCount = System.Environment.TickCount;
        if (firstSample)
        {
            firstSample = false;
            lastTick = tickCount;
            return;
        }
        // In the default unchecked context, int subtraction wraps, so elapsed stays correct across
        // a TickCount rollover.
        int elapsed = tickCount - lastTick;
        System.IntPtr snapshot = System.IntPtr.Zero;
        try
        {
            snapshot = CreateToolhelp32Snapshot(2u, 0u);
            // Mark-and-sweep: all entries are unmarked here, marked again while walking the
            // snapshot, and unmarked ones are removed afterwards.
            System.Collections.IEnumerator enumerator = entries.Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ((ProcessEntry)enumerator.Current).isPresent = false;
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            ProcessMonitorBase.ProcessEntry32 processEntry32 = default(ProcessMonitorBase.ProcessEntry32);
            // Process32First needs Size set to the structure's marshalled size before the walk
            // starts.
            processEntry32.Size = (uint)Marshal.SizeOf(typeof(ProcessMonitorBase.ProcessEntry32));
            uint result = Process32First(snapshot, ref processEntry32);
            while (result == 1)
            {
                if (entries.ContainsKey(processEntry32.ProcessId))
                {
                    ((ProcessEntry)entries[processEntry32.ProcessId]).isPresent = true;
                }
                else
                {
                    ProcessEntry entry = new ProcessEntry();
                    entry.isPresent = true;
                    entry.hasBaseline = false;
                    entry.ProcessId = processEntry32.ProcessId;
                    // The name is recorded only when an id is first seen; later snapshots only set
                    // isPresent.
                    entry.ProcessName = processEntry32.ExeFile;
                    entries[processEntry32.ProcessId] = entry;
                }
                result = Process32Next(snapshot, ref processEntry32);
            }
        }
        finally
        {
            if (snapshot != System.IntPtr.Zero)
            {
                CloseHandle(snapshot);
            }
        }
        // The sweep enumerates a clone, because removing from a Hashtable while enumerating that
        // same table throws.
        System.Collections.Hashtable hashtable = (System.Collections.Hashtable)entries.Clone();
        System.Collections.IEnumerator enumerator2 = hashtable.Keys.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                uint processId = (uint)enumerator2.Current;
                if (!((ProcessEntry)hashtable[processId]).isPresent)
                {
                    entries.Remove(processId);
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator2 as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        enumerator2 = entries.Values.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                ProcessEntry entry = (ProcessEntry)enumerator2.Current;
                // CpuUsage resets to 0 each time, so it stays 0 when the process cannot be opened
                // or has no baseline yet.
                entry.CpuUsage = 0.0;
                entry.MemoryBytes = GetWorkingSet(entry.ProcessId);
                System.IntPtr processHandle = System.IntPtr.Zero;
                try
                {
                    processHandle = OpenProcess(1024u, false, entry.ProcessId);
                    if (processHandle == System.IntPtr.Zero)
                    {
                        continue;
                    }
                    GetProcessTimes(processHandle, out var creationTime, out var exitTime, out var kernelTime, out var userTime);
                    // The first successful read only stores the baseline times below.
                    if (!entry.hasBaseline)
                    {
                        entry.hasBaseline = true;
                    }
                    else if (elapsed > 0)
                    {
                        // Process times come in 100-nanosecond units, so dividing by 10000 gives
                        // milliseconds, the same unit as elapsed. For example, 2,000,000 units is
                        // 200 ms; over 1000 ms on 4 processors that is 0.05, which GetSnapshot
                        // reports as 500.
                        double cpuTime = (double)(kernelTime + userTime - entry.PreviousTimeA - entry.PreviousTimeB) / 10000.0;
                        // The elapsed > 0 check avoids dividing by zero when two refreshes fall in
                        // the same tick.
                        entry.CpuUsage = cpuTime / (double)elapsed / (double)System.Environment.ProcessorCount;
                    }
                    // The times are stored on baseline reads too, so the next refresh measures
                    // only the new CPU time.
                    entry.PreviousTimeA = userTime;
                    entry.PreviousTimeB = kernelTime;
                }
                finally
                {
                    if (processHandle != System.IntPtr.Zero)
                    {
                        CloseHandle(processHandle);
                    }
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator2 as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // The tick is updated only after a full refresh, so the next elapsed covers the same
        // interval as the stored times.
        lastTick = tickCount;
    }

    private long GetWorkingSet(uint processId)
    {
        long result = 0;
        try
        {
            // The empty catch turns any failure, such as a process that has already exited, into a
            // working set of 0.
            long workingSet = System.Diagnostics.Process.GetProcessById((int)processId).WorkingSet64;
            return workingSet;
        }
        catch
        {
        }
        return result;
    }
}
