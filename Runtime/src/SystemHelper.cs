/*
 * Linux-only helpers that read an interface's IPv4 address and netmask through socket ioctl calls,
 * start, probe and kill processes matched by name and /proc command line, report memory and disk
 * figures, classify the host from its hostname and build a fixed console desktop session. The
 * methods keep no shared state; the probes stop at the first name match, while the kill methods
 * act on every match.
 */
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.Versioning;
using Runtime;
using System.Runtime.CompilerServices;

[SupportedOSPlatform("linux")]
internal static class SystemHelper
{
	/// <summary>
	/// Linux ioctl request codes for an interface's IPv4 address and netmask; the two getters send
	/// the same request shape and differ only in this code.
	/// </summary>
	private const int SIOCGIFADDR = 0x8915;
	private const int SIOCGIFNETMASK = 0x891B;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint GetIpv4Address(string iface)
	{
		// some codeblocks are duplicated in GetIpv4Netmask, make sure to change both methods
		// if you make changes in one.
		var ifreq = new MessageQueueNative.IoctlRequest();
		var sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP);
		ifreq.InterfaceName = iface;
		var buffer = new byte[8];
		ifreq.Address.PaddingBytes = buffer;
		MessageQueueNative.Ioctl(sock.Handle.ToInt32(), SIOCGIFADDR, ref ifreq);

		sock.Close();
		return ifreq.Address.IpAddress;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint GetIpv4Netmask(string iface)
	{
		// some code block are duplicated in GetIpv4Address, make sure to change both methods
		// it you make changes in one.
		var ifreq = new MessageQueueNative.IoctlRequest();
		var sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP);
		ifreq.InterfaceName = iface;
		var buffer = new byte[8];
		ifreq.Address.PaddingBytes = buffer;
		MessageQueueNative.Ioctl(sock.Handle.ToInt32(), SIOCGIFNETMASK, ref ifreq);

		sock.Close();
		return ifreq.Address.IpAddress;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool StartProcess(string path)
	{
		// Empty arguments and a null environment map, which the full overload treats as nothing to
		// merge.
		return SystemHelper.StartProcess(path, String.Empty, null!);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool StartProcess(string path, IDictionary<string, string> environmentVar)
	{
		return SystemHelper.StartProcess(path, String.Empty, environmentVar);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool StartProcess(string path, string args, IDictionary<string,string> environmentVar)
	{
		// Returns true once Start succeeds and never waits for the child; any exception during
		// setup or start yields false.
		try
		{
			using var p = new Process
			{
				StartInfo = new ProcessStartInfo
				{
					UseShellExecute = false,
					FileName = path,
					Arguments = args,
					CreateNoWindow = true
				}
			};
			// Merge environment variables if provided
			if (environmentVar != null)
			{
				foreach (var env in environmentVar)
				{
					// EnvironmentVariables already holds this process's environment and Add throws
					// on an existing key, so passing a variable that is already set makes the
					// method return false without starting anything.
					p.StartInfo.EnvironmentVariables.Add(env.Key, env.Value);
				}
			}
			p.Start();
		
		}

		catch
		{
			return false;
		}

		return true;

	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsProcessRunning(string procName, uint waitTime)
	{
		// Case-sensitive substring match on process names; the first hit decides, giving true if
		// it has not exited within waitTime milliseconds, so 0 checks without waiting.
		var procList = Process.GetProcesses();

		foreach (var p in procList)
		{
			if (p.ProcessName.Contains(procName))
			{
				return !p.WaitForExit((int)waitTime);
			}
		}
		return false;
	}

	public static bool IsProcessRunningWithArgs(string procName, string keyword, uint waitTime)
	{
		var procList = Process.GetProcesses();

		foreach (var p in procList)
		{
			if (p.ProcessName.Contains(procName))
			{
				// The keyword is searched in the raw NUL-separated text, so a keyword containing a
				// space never matches across two arguments.
				var cmdLine = System.IO.File.ReadAllText($"/proc/{p.Id}/cmdline");// 'proc/pid/cmdline' gives the whole command line as a string separated by '\0' as a separator string
				if (cmdLine.Contains(keyword))
				{
					return !p.WaitForExit((int)waitTime);
				}
			}
		}
		return false;

	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool KillProcessesWithCommandLine(string procName, string keyword)
	{
		var procList = Process.GetProcesses();
		foreach (var p in procList)
		{
			if (p.ProcessName.Contains(procName))
			{
				var cmdLine = System.IO.File.ReadAllText($"/proc/{p.Id}/cmdline");// 'proc/pid/cmdline' gives the whole command line as a string separated by '\0' as a separator string
				if (cmdLine.Contains(keyword))
				{
					// Every process matching both name and keyword is killed, and the method
					// reports true however many matched.
					p.Kill();
				}
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool KillProcessesByName(string procName)
	{
		// Unlike the other probes, this matches the exact process name rather than a substring.
		var procList = Process.GetProcessesByName(procName);

		foreach (var p in procList)
		{
			p.Kill();
		}
		return true;
	}

	public static void GetMemoryInfo(out ulong pdwAvailablePhys, out ulong pdwTotalPhys)
	{
		const ulong unitSize = 1024;
		var theMemoryInfo = new LinuxMemoryInfo();
		var totalVirtes = (ulong)theMemoryInfo.MemTotal;
		var availVirtes = (ulong)theMemoryInfo.MemAvailable;
		// Scales the reported figures by 1024, so a MemTotal of 2048 becomes 2,097,152.
		pdwTotalPhys = totalVirtes * unitSize;
		pdwAvailablePhys = availVirtes * unitSize;
	}

	public static void GetDiskSpace(out ulong availSize, out ulong totalSize)
	{
		// Measures the volume that holds the runtime's temp path, not every drive.
		var allDrives = new DriveInfo(AppDataPaths.TempPath);

		availSize = (ulong)allDrives.AvailableFreeSpace;
		totalSize = (ulong)allDrives.TotalSize;
	}

	public static uint GetCurrentProcessId()
	{
		return (uint)Process.GetCurrentProcess().Id;
	}

	///<Summary>
	/// No Operation
	///</Summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint GetZeroFlags()
	{
		return 0;
	}

	public static string GetTempDirectory()
	{
		return Path.GetTempPath();
	}

	///<Summary>
	/// No Operation
	///</Summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint GetZeroHandle()
	{
		return 0;
	}

	public static DeviceCodeMapper.ProcessStatusKind DetectOsType()
	{
		var p = Process.Start(new ProcessStartInfo(@"/bin/hostname", "-f")
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
		});

		// The hostname -f output is read on a separate task before waiting, so a full pipe cannot
		// stall the child; t.Result still blocks until the stream ends even if the one-second wait
		// runs out.
		var t = System.Threading.Tasks.Task.Factory.StartNew(() => p.StandardOutput.ReadToEnd());

		p.WaitForExit(1000);
		var output = t.Result;
		// Checks run in order and the first hit wins: a name like edgebox-pac gives EdgeBox, while
		// logixpac-01 falls through to the pac test and gives Virtual.
		if (output.ToLower().Contains("edgebox"))
		{
			return DeviceCodeMapper.ProcessStatusKind.EdgeBox;
		}

		if (output.ToLower().Contains("edgegateway"))
		{
			return DeviceCodeMapper.ProcessStatusKind.EdgeGateway;
		}
		if (output.ToLower().Contains("logixproductionexec"))
		{
			return DeviceCodeMapper.ProcessStatusKind.NativeExecutor;
		}
		if (output.ToLower().Contains("pac") || output.ToLower().Contains("logixpac") || output.ToLower().Contains("virtuagate"))
		{
			return DeviceCodeMapper.ProcessStatusKind.Virtual;
		}


		return DeviceCodeMapper.ProcessStatusKind.Unknown;
	}

	internal static class DesktopSessionFactory
	{
		/// <summary>
		/// Session 0 named Console for the current user; GetSessions returns the same session with
		/// IsConsole set as its only element.
		/// </summary>
		public static DesktopSession CreateDefaultSession()
		{
			var session = new DesktopSession
			{
				SessionID = 0,
				SessionName = "Console",
				Username = Environment.UserName
			};

			return session;
		}

		public static List<DesktopSession> GetSessions()
		{
			var list = new List<DesktopSession>();

			var session = new DesktopSession
			{
				SessionID = 0,
				SessionName = "Console",
				Username = Environment.UserName,
				IsConsole = true
			};
			list.Add(session);

			return list;
		}

	}

}
