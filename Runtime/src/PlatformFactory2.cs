using System.Management;
using System.Runtime.Versioning;
using Microsoft.Win32;
using Serilog;

internal sealed class PlatformFactory2
{
	/// <summary>
	/// Picks the reader for the running OS; any OS other than Linux or Windows throws
	/// PlatformNotSupportedException.
	/// </summary>
	public static IRangeProvider2 CreatePlatformTransport()
	{
		if (OperatingSystem.IsLinux())
			return new LinuxMemoryInfo2();
		
		if (OperatingSystem.IsWindows())
			return new WindowsSpaceQuery();
		
		throw new PlatformNotSupportedException();
	}

	public static IRangeProvider CreatePlatformDriver()
	{
		if (OperatingSystem.IsLinux())
			return new LinuxSystemInfo();
		
		if (OperatingSystem.IsWindows())
			return new WindowsClockAdapter();
		
		throw new PlatformNotSupportedException();
	}
}
