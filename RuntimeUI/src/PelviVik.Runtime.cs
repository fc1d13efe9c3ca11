/*
 * Reports facts about the host operating system: a product name, a description, version numbers,
 * the service pack name, whether it is a server, the volume serial number and the current user's
 * SID. Windows values come from P/Invoke calls into Kernel32 and advapi32, and Linux values come
 * from running an external command and reading its standard output. The name and description are
 * computed once and then reused from static fields, so later calls skip the native calls and
 * process launches. Every Windows query fills an OsVersionInfoEx, and its size field must be set
 * first.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;

internal static partial class OsInfo
{
	/// <summary>
	/// Set on the first GetOsName call, even when the result is an empty string, because only null
	/// means "not computed yet".
	/// </summary>
	private static string cachedOsName;

	/// <summary>
	/// Cache for GetOsDescription with the same null-means-unset rule, so the Linux command runs at
	/// most once per process unless calls overlap.
	/// </summary>
	private static string cachedOsDescription;

	/// <summary>
	/// Sequential layout passed by ref to GetVersionEx. OsVersionInfoSize must hold Marshal.SizeOf
	/// of this struct before the call. With the import's default ANSI character set, the
	/// 128-character ServicePackName is marshaled as 128 bytes, which is part of that size.
	/// </summary>
	internal struct OsVersionInfoEx
	{
		public int OsVersionInfoSize;

		public int MajorVersion;

		public int MinorVersion;

		public int BuildNumber;

		public int PlatformId;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string ServicePackName;

		public short ServicePackMajor;

		public short ServicePackMinor;

		public short SuiteMask;

		public byte ProductType;

		public byte Reserved;
	}

	[DllImport("Kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = CharSet.Unicode)]
	private static extern long GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, uint volumeNameSize, ref uint volumeSerialNumber, ref uint maximumComponentLength, ref uint fileSystemFlags, StringBuilder fileSystemNameBuffer, uint fileSystemNameSize);

	[DllImport("Kernel32.dll", EntryPoint = "GetProductInfo")]
	internal static extern bool GetProductInfo(int osMajorVersion, int osMinorVersion, int spMajorVersion, int spMinorVersion, out int returnedProductType);

	[DllImport("Kernel32.dll", EntryPoint = "GetVersionEx")]
	private static extern bool GetVersionEx(ref OsVersionInfoEx versionInfo);

	[DllImport("advapi32.dll", EntryPoint = "LookupAccountName", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool LookupAccountName(string systemName, string accountName, byte[] sid, ref int sidLength, StringBuilder domainName, ref int domainNameLength, out SidNameUse sidNameUse);

	/// <summary>
	/// Reports the operating system's bitness through Is64BitOperatingSystem, so a 32-bit process
	/// on a 64-bit OS still gets 64.
	/// </summary>
	public static int GetProcessBitness()
	{
		return Environment.Is64BitOperatingSystem ? 64 : 32;
	}
	[SupportedOSPlatform("windows")]
	public static bool IsServer
	{
		get
		{
			OsVersionInfoEx versionInfo = default(OsVersionInfoEx);
			versionInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx));
			GetVersionEx(ref versionInfo);
			// Any product type other than 1 counts as a server. The return value of GetVersionEx
			// is not checked, so a failed call leaves ProductType at 0, which also reads as a
			// server.
			return versionInfo.ProductType != 1;
		}
	}

	public static string GetOsName()
	{
		if (cachedOsName != null)
		{
			return cachedOsName;
		}
		string text = string.Empty;
		if (OperatingSystem.IsLinux())
		{
			// Runs an external command with no window and redirected output. The command and its
			// arguments come from OsInfoStrings.
			using (Process process = Process.Start(new ProcessStartInfo(OsInfoStrings.GetString(-1665632250), OsInfoStrings.GetString(-1665632238))
			{
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardOutput = true
			}))
			{
				// Removes one substring from the whole output, then splits it on single spaces.
				// Consecutive spaces therefore produce empty entries.
				string[] array = process.StandardOutput.ReadToEnd().Replace(OsInfoStrings.GetString(-1665632232), string.Empty).Split(' ');
				// Joins only the first and last tokens with a separator. For output "A B C" the
				// text becomes "A" + separator + "C".
				text = array[0] + OsInfoStrings.GetString(-1665632461) + array[array.Length - 1];
				if (text.StartsWith(OsInfoStrings.GetString(-1665632224)))
				{
					// Drops exactly one leading character when the text starts with the checked
					// prefix.
					text = text.Substring(1);
				}
			}
		}
		else
		{
			OperatingSystem oSVersion = Environment.OSVersion;
			OsVersionInfoEx versionInfo = new OsVersionInfoEx
			{
				OsVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx))
			};
			if (GetVersionEx(ref versionInfo))
			{
				// Major and minor come from Environment.OSVersion, while the product type and
				// suite mask come from GetVersionEx. If GetVersionEx fails, none of these branches
				// run and the name stays empty.
				int major = oSVersion.Version.Major;
				int minor = oSVersion.Version.Minor;
				int productType = versionInfo.ProductType;
				int suiteMask = versionInfo.SuiteMask;
				if (major == 4)
				{
					switch (productType)
					{
					case 1:
						text = OsInfoStrings.GetString(-1665632216);
						break;
					case 3:
						// Bit 2 of the suite mask selects between two server names for major
						// version 4.
						text = (((suiteMask & 2) != 0) ? OsInfoStrings.GetString(-1665632194) : OsInfoStrings.GetString(-1665632170));
						break;
					}
				}
				else if (major == 5)
				{
					// When suite bit 64 is set, no name is chosen for major version 5 and the text
					// stays empty.
					if ((versionInfo.SuiteMask & 64) == 0)
					{
						switch (productType)
						{
						case 1:
							text = (((suiteMask & 0x200) == 0) ? OsInfoStrings.GetString(-1665632137) : OsInfoStrings.GetString(-1665632152));
							break;
						case 3:
							// Tests come in order, so bit 0x80 wins over bit 2. For example,
							// suiteMask 0x82 with minor 0 gives the first string.
							if (minor == 0)
							{
								if ((suiteMask & 0x80) != 0)
								{
									text = OsInfoStrings.GetString(-1665631862);
								}
								else if ((suiteMask & 2) != 0)
								{
									text = OsInfoStrings.GetString(-1665631838);
								}
								else
								{
									text = OsInfoStrings.GetString(-1665631820);
								}
							}
							else if ((suiteMask & 0x80) != 0)
							{
								text = OsInfoStrings.GetString(-1665631807);
							}
							else if ((suiteMask & 2) != 0)
							{
								text = OsInfoStrings.GetString(-1665631786);
							}
							else
							{
								text = (((suiteMask & 0x400) == 0) ? OsInfoStrings.GetString(-1665631755) : OsInfoStrings.GetString(-1665631769));
							}
							break;
						}
					}
				}
				else if (major == 6 && GetProductInfo(major, minor, versionInfo.ServicePackMajor, versionInfo.ServicePackMinor, out var productKind))
				{
					// GetProductInfo's returned kind picks the name. Any kind not listed, and any
					// major version other than 4, 5 or 6, leaves the text empty.
					text = productKind switch
					{
						6 => OsInfoStrings.GetString(-1665631996), 
						16 => OsInfoStrings.GetString(-1665631977), 
						18 => OsInfoStrings.GetString(-1665631964), 
						8 => OsInfoStrings.GetString(-1665631862), 
						12 => OsInfoStrings.GetString(-1665631942), 
						4 => OsInfoStrings.GetString(-1665631786), 
						27 => OsInfoStrings.GetString(-1665631898), 
						10 => OsInfoStrings.GetString(-1665632194), 
						14 => OsInfoStrings.GetString(-1665631883), 
						41 => OsInfoStrings.GetString(-1665631583), 
						15 => OsInfoStrings.GetString(-1665631523), 
						38 => OsInfoStrings.GetString(-1665631725), 
						2 => OsInfoStrings.GetString(-1665631685), 
						5 => OsInfoStrings.GetString(-1665631672), 
						3 => OsInfoStrings.GetString(-1665631649), 
						26 => OsInfoStrings.GetString(-1665631630), 
						42 => OsInfoStrings.GetString(-1665631353), 
						30 => OsInfoStrings.GetString(-1665631322), 
						32 => OsInfoStrings.GetString(-1665631275), 
						31 => OsInfoStrings.GetString(-1665631477), 
						24 => OsInfoStrings.GetString(-1665631432), 
						35 => OsInfoStrings.GetString(-1665631391), 
						9 => OsInfoStrings.GetString(-1665637218), 
						7 => OsInfoStrings.GetString(-1665632170), 
						13 => OsInfoStrings.GetString(-1665637182), 
						40 => OsInfoStrings.GetString(-1665637144), 
						36 => OsInfoStrings.GetString(-1665637338), 
						11 => OsInfoStrings.GetString(-1665637304), 
						23 => OsInfoStrings.GetString(-1665637286), 
						20 => OsInfoStrings.GetString(-1665637254), 
						21 => OsInfoStrings.GetString(-1665636969), 
						22 => OsInfoStrings.GetString(-1665636943), 
						0 => OsInfoStrings.GetString(-1665636912), 
						1 => OsInfoStrings.GetString(-1665636886), 
						28 => OsInfoStrings.GetString(-1665636875), 
						17 => OsInfoStrings.GetString(-1665637110), 
						29 => OsInfoStrings.GetString(-1665637093), 
						_ => text, 
					};
				}
			}
		}
		cachedOsName = text;
		return text;
	}

	public static OsVersionInfoEx GetOsVersionInfo()
	{
		// On Linux only the platform and version numbers are filled in. The other fields keep
		// their default zero or null values.
		OsVersionInfoEx versionInfo = default(OsVersionInfoEx);
		if (OperatingSystem.IsLinux())
		{
			OperatingSystem oSVersion = Environment.OSVersion;
			versionInfo.PlatformId = (int)oSVersion.Platform;
			versionInfo.MajorVersion = oSVersion.Version.Major;
			versionInfo.MinorVersion = oSVersion.Version.Minor;
			versionInfo.BuildNumber = oSVersion.Version.Build;
		}
		else
		{
			versionInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx));
			// The success flag is ignored here, so callers get whatever the struct holds after the
			// call.
			GetVersionEx(ref versionInfo);
		}
		return versionInfo;
	}

	public static string GetOsDescription()
	{
		if (cachedOsDescription != null)
		{
			return cachedOsDescription;
		}
		// Default description, kept on Windows when the platform check or GetVersionEx fails.
		string text = OsInfoStrings.GetString(-1665637060);
		if (OperatingSystem.IsLinux())
		{
			// Runs the same command as GetOsName but without arguments, and keeps the whole
			// cleaned output instead of two tokens.
			using (Process process = Process.Start(new ProcessStartInfo(OsInfoStrings.GetString(-1665632250))
			{
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardOutput = true
			}))
			{
				text = process.StandardOutput.ReadToEnd().Replace(OsInfoStrings.GetString(-1665632232), string.Empty);
			}
			cachedOsDescription = text;
			return text;
		}
		OsVersionInfoEx versionInfo = default(OsVersionInfoEx);
		versionInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx));
		// Only WinCE and Win32NT platforms build a description from the version fields.
		if (Environment.OSVersion.Platform == PlatformID.WinCE || Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			if (GetVersionEx(ref versionInfo))
			{
				text = new OsVersionDescription(Environment.OSVersion.Platform, versionInfo.MajorVersion, versionInfo.MinorVersion, versionInfo.BuildNumber, versionInfo.SuiteMask, versionInfo.ProductType).ToString();
			}
		}
		cachedOsDescription = text;
		return text;
	}

	public static string GetServicePackName()
	{
		if (OperatingSystem.IsLinux())
		{
			return string.Empty;
		}
		// Returns an empty string when GetVersionEx fails.
		string result = string.Empty;
		OsVersionInfoEx versionInfo = default(OsVersionInfoEx);
		versionInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx));
		if (GetVersionEx(ref versionInfo))
		{
			result = versionInfo.ServicePackName;
		}
		return result;
	}

	public static int GetBuildNumber()
	{
		return Environment.OSVersion.Version.Build;
	}

	public static string GetVersionString()
	{
		return Environment.OSVersion.Version.ToString();
	}

	public static Version GetVersion()
	{
		return Environment.OSVersion.Version;
	}

	public static int GetMajorVersion()
	{
		return Environment.OSVersion.Version.Major;
	}

	public static int GetMinorVersion()
	{
		return Environment.OSVersion.Version.Minor;
	}

	public static int GetRevision()
	{
		return Environment.OSVersion.Version.Revision;
	}

	[SupportedOSPlatform("windows")]
	public static uint GetVolumeSerialNumber()
	{
		// Both text buffers hold 256 characters, and their capacities are passed as the buffer
		// sizes. Only the serial number is used.
		StringBuilder stringBuilder = new StringBuilder(256);
		uint serialNumber = 0u;
		uint maximumComponentLength = 0u;
		StringBuilder stringBuilder2 = new StringBuilder(256);
		uint fileSystemFlags = 0u;
		// The root path comes from OsInfoStrings. The call's result is not checked, and
		// serialNumber starts at 0.
		GetVolumeInformation(OsInfoStrings.GetString(-1665637042), stringBuilder, (uint)stringBuilder.Capacity, ref serialNumber, ref maximumComponentLength, ref fileSystemFlags, stringBuilder2, (uint)stringBuilder2.Capacity);
		return serialNumber;
	}

	[SupportedOSPlatform("windows")]
	private static SecurityIdentifier LookupAccount(string systemName, string accountName, out string domainName, out SidNameUse sidNameUse)
	{
		int sidLength = 0;
		int domainNameLength = 0;
		// First call passes null buffers and zero lengths only to learn the required sizes through
		// sidLength and domainNameLength.
		LookupAccountName(systemName, accountName, null, ref sidLength, null, ref domainNameLength, out sidNameUse);
		// 122 is the Win32 insufficient-buffer error, the expected result of the sizing call. Any
		// other error skips to the exception.
		if (Marshal.GetLastWin32Error() == 122)
		{
			byte[] array = new byte[sidLength];
			StringBuilder stringBuilder = new StringBuilder(domainNameLength);
			// Second call fills buffers of the sizes reported by the first call.
			if (LookupAccountName(systemName, accountName, array, ref sidLength, stringBuilder, ref domainNameLength, out sidNameUse))
			{
				domainName = stringBuilder.ToString();
				return new SecurityIdentifier(array, 0);
			}
		}
		// Reached when the sizing call reports another error or the second call fails.
		// Win32Exception takes its message from the last Win32 error.
		throw new Win32Exception();
	}

	[SupportedOSPlatform("windows")]
	public static byte[] GetCurrentUserSid()
	{
		SidNameUse sidNameUse = default(SidNameUse);
		string domainName;
		// A null system name looks the account up on the local machine by Environment.UserName.
		// The domain name is discarded.
		SecurityIdentifier securityIdentifier = LookupAccount(null, Environment.UserName, out domainName, out sidNameUse);
		// Copies the SID into a byte array of exactly BinaryLength bytes.
		byte[] array = new byte[securityIdentifier.BinaryLength];
		securityIdentifier.GetBinaryForm(array, 0);
		return array;
	}
}
