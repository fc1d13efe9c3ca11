/*
 * Samples CPU and memory use on Linux by reading /proc. GetSnapshot refreshes a table of
 * per-process samples keyed by process id, compares each process's ticks with the previous pass
 * against the growth of the system-wide tick total, and turns the samples into ProcessInfo
 * records. GetCpuUsagePercent keeps its own pair of counters for the current process, apart from
 * that table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal sealed class ProcessCpuMonitor : ProcessMonitorBase{
	private long _lastSystemClock;
	private bool _isFirstTimeForProcessInfo;
	private readonly Hashtable _processInfos;
	private readonly object _syncObject;
	private long _procAfter;
	private long _prevTotal;

	public ProcessCpuMonitor(){
		_syncObject = new object();
		_isFirstTimeForProcessInfo = true;
		_processInfos = new Hashtable();
		// This only sets the baseline clock, so the first GetSnapshot adds processes but reports
		// zero CPU for them, since none was seen before.
		UpdateProcessInfo();
	}

	/// <inheritdoc />
	public override List<ProcessInfo> GetSnapshot(){
		lock (_syncObject){
			UpdateProcessInfo();

			List<ProcessInfo> result = [];
			foreach (ProcessSample info in _processInfos.Values){
				// CpuShare is a fraction of system ticks, so a share of 0.0125 becomes 125.
				result.Add(new ProcessInfo{
					CpuUsage	= (int)(info.CpuShare * 10000),
					ProcessId	= info.ProcessId,
					MemoryBytes	= info.WorkingSetBytes,
					Name		= info.ProcessName,
				});
			}

			return result;
		}
	}

	/// <inheritdoc />
	public override string GetProcessName(int id){
		lock (_syncObject){
			if(_processInfos.ContainsKey(id)) return ((ProcessSample)_processInfos[id]!).ProcessName;

			return string.Empty;
		}
	}

	/// <inheritdoc />
	public override void Reset(){
		lock (_syncObject){
			// The next update only re-baselines the clock and returns, so the first snapshot after
			// Reset is empty.
			_isFirstTimeForProcessInfo = true;

			_processInfos.Clear();
		}
	}

	/// <inheritdoc />
	public override double GetCpuUsagePercent(){
		long now = GetTotal();

		// Initialize.
		if (_prevTotal == 0){
			_prevTotal = now;
			_procAfter = GetCpuTime(Environment.ProcessId);

			return 0;
		}

		long totalDiff = now - _prevTotal;
		int processId = Environment.ProcessId;
		long procTimesAfter = GetCpuTime(processId);

		long procTimeDiff = procTimesAfter - _procAfter;
		if (procTimeDiff < 0){
			procTimeDiff = 0;
		}

		_procAfter = procTimesAfter;
		_prevTotal = now;

		// For example, 20 process ticks over 400 system ticks gives 5.
		return ((double)procTimeDiff / (double)totalDiff * 100);
	}

	private void UpdateProcessInfo(){
		// New system clock.
		long newSystemClock = GetTotal();
		if (_isFirstTimeForProcessInfo){
			// Initialize.
			_isFirstTimeForProcessInfo = false;

			_lastSystemClock = newSystemClock;

			return;
		}

		long systemTotal = newSystemClock - _lastSystemClock;

		// Reset fresh flag.
		foreach (object item in _processInfos.Values){
			((ProcessSample)item).IsAlive = false;
		}

		// Get all processes.
		Process[] processes = Process.GetProcesses();
		// Every entry was just marked not alive; only processes read here without error are marked
		// alive again, and the rest are removed after the loop.
		foreach (Process process in processes){
			//if new, add new one
			ProcessSample processInfo = _processInfos.ContainsKey(process.Id) ? (ProcessSample)_processInfos[process.Id]! : new ProcessSample();

			try{
				bool wasSeen = processInfo.IsSeen;
				processInfo.IsSeen = true;

				processInfo.ProcessId = process.Id;
				processInfo.ProcessName = process.ProcessName;

				// A newly seen process has no earlier tick count, so its first share is 0.
				long processTotal = wasSeen ? GetCpuTime(process.Id) - processInfo.LastProcessTicks : 0L;

				if (processTotal < 0){
					processTotal = 0L;
				}

				processInfo.CpuShare = (double)processTotal / systemTotal;
				processInfo.LastProcessTicks = GetCpuTime(process.Id);

				processInfo.WorkingSetBytes = process.WorkingSet64;

				processInfo.IsAlive = true;
			}
			catch (Exception){
				processInfo.IsAlive = false;
			}

			_processInfos[process.Id] = processInfo;
		}

		{
			// Remove stale processes.
			List<int> obsoleteKeys = [];
			// Keys are collected first because a Hashtable cannot be changed while its keys are
			// enumerated.
			foreach (object key in _processInfos.Keys){
				if (!((ProcessSample)_processInfos[key]!).IsAlive){
					obsoleteKeys.Add((int)key);
				}
			}

			foreach (int item in obsoleteKeys){
				_processInfos.Remove(item);
			}

			_lastSystemClock = newSystemClock;
		}
	}

	/// <summary>
	/// The first line of /proc/stat is the aggregate cpu line; after the label, the user, nice,
	/// system and idle fields are summed, so "cpu 100 5 50 845" gives 1000.
	/// </summary>
	private static long GetTotal(){
		StreamReader reader = new(@"/proc/stat");
		try{
			return reader.ReadLine()!
			                   .Split([' '], StringSplitOptions.RemoveEmptyEntries)
			                   .Skip(1)
			                   .Take(4)
			                   .Select(long.Parse)
			                   .Sum();
		}
		finally{
			reader.Dispose();
		}
	}

	private static long GetCpuTime(int id){
		// After the closing parenthesis of the name, skipping 11 fields reaches utime and stime,
		// fields 14 and 15 of /proc/[pid]/stat.
		string stat = File.ReadAllText($"/proc/{id}/stat");
		// Cutting at the last parenthesis stops a process name that contains spaces or parentheses
		// from shifting the fields.
		return stat.Substring(stat.LastIndexOf(')') + 1)
		           .Split([' '], StringSplitOptions.RemoveEmptyEntries)
		           .Skip(11)
		           .Take(2)
		           .Select(long.Parse)
		           .Sum();
	}

	private sealed class ProcessSample{
		public int ProcessId;
		public string ProcessName;

		/// <summary>
		/// Determines whether the process was seen.
		/// </summary>
		public bool IsSeen;

		/// <summary>
		/// Determines whether the process is still alive.
		/// </summary>
		public bool IsAlive;

		/// <summary>
		/// Share of the system CPU time used by the process since the last sample.
		/// </summary>
		public double CpuShare;

		/// <summary>
		/// Working set of the process, in bytes.
		/// </summary>
		public long WorkingSetBytes;

		public long LastProcessTicks;
	}
}
