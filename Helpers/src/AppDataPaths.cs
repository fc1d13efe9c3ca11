/*
 * Works out, once per process, where the application keeps configuration, logs, cache and platform
 * data on Linux. The static constructor checks whether one directory exists and builds every path
 * from one of two base layouts, combining StringDecoder values with branding names from
 * BrandingResources.AppResources. The alias properties only forward to the fields, so every name
 * for a location agrees.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal static class AppDataPaths{
	public static readonly string ConfigPath;
	public static readonly string LogPath;
	public static readonly string CachePath;
	public static readonly string PlatformDirectory;
	public static readonly string StateFilePath;
	public static readonly string LockFilePath;
	public static readonly string RootDirectory;
	public static readonly string ScopeName;
	public static readonly IReadOnlyCollection<string> AllDirectories;
	// The names the service's callers use for the same locations.
	public static string LocalDataPath => CachePath;
	public static string ApplicationDataPath => ConfigPath;
	public static string ProductDataPath => PlatformDirectory;
	public static string ProgramDataPath => RootDirectory;
	public static string TempPath => RootDirectory;
	public static IReadOnlyCollection<string> AllDataPaths => AllDirectories;

	/// <summary>
	/// Runs once before any member is first used; readonly fields can only be assigned here, so the
	/// chosen layout stays fixed for the process lifetime.
	/// </summary>
	static AppDataPaths(){
		// The directory tested here also becomes RootDirectory in this branch.
		if (Directory.Exists(StringDecoder.GetString(-1424202471))){
			string userDirectory = StringDecoder.GetString(-1424202449);
			string companyDirectory = Path.Combine(userDirectory, BrandingResources.AppResources.CompanyName);

			// Only the second branch sets StateFilePath and LockFilePath; in this branch they keep
			// their default null.
			ConfigPath = Path.Combine(StringDecoder.GetString(-1424202304), SystemHelpers.ToNativePathSeparators(BrandingResources.AppResources.RelativeApplicationDataPath));
			LogPath = Path.Combine(userDirectory, SystemHelpers.ToNativePathSeparators(BrandingResources.AppResources.RelativeApplicationDataPath));
			CachePath = Path.Combine(StringDecoder.GetString(-1424202277), SystemHelpers.ToNativePathSeparators(BrandingResources.AppResources.RelativeApplicationDataPath));
			PlatformDirectory = Path.Combine(companyDirectory, BrandingResources.AppResources.QPlatformName);
			RootDirectory = StringDecoder.GetString(-1424202471);
			ScopeName = StringDecoder.GetString(-1424202259);

			string companySubDirectory = Path.Combine(companyDirectory, StringDecoder.GetString(-1424202244));
			string appDataDirectory = Path.Combine(userDirectory, BrandingResources.AppResources.RelativeApplicationDataPath);
			string userSubDirectory = Path.Combine(userDirectory, StringDecoder.GetString(-1424202352));
			// The third entry is the same base that CachePath is built on, without the relative
			// application data path.
			AllDirectories = new FixedCollection<string>(new string[]{companySubDirectory, appDataDirectory, StringDecoder.GetString(-1424202277), userSubDirectory});
			return;
		}

		string baseDirectory = StringDecoder.GetString(-1424202333);
		string baseCompanyDirectory = Path.Combine(baseDirectory, BrandingResources.AppResources.CompanyName);
		string baseAppDataDirectory = Path.Combine(baseDirectory, SystemHelpers.ToNativePathSeparators(BrandingResources.AppResources.RelativeApplicationDataPath));

		// Suffixes are joined by plain concatenation, so no separator is inserted between
		// baseAppDataDirectory and the StringDecoder value.
		ConfigPath = baseAppDataDirectory + StringDecoder.GetString(-1424202321);
		LogPath = baseAppDataDirectory + StringDecoder.GetString(-1424202316);
		CachePath = baseAppDataDirectory + StringDecoder.GetString(-1424202688);
		PlatformDirectory = Path.Combine(baseCompanyDirectory, BrandingResources.AppResources.QPlatformName);
		StateFilePath = Path.Combine(PlatformDirectory, StringDecoder.GetString(-1424202675));
		LockFilePath = Path.Combine(PlatformDirectory, StringDecoder.GetString(-1424202658));
		RootDirectory = StringDecoder.GetString(-1424202641);
		// This layout has no scope name, so ScopeName is empty rather than null.
		ScopeName = string.Empty;
		// Here the collection lists the config and log paths plus the two file paths under
		// PlatformDirectory.
		AllDirectories = new FixedCollection<string>(new string[]{ConfigPath, LogPath, StateFilePath, LockFilePath});
	}
}
