/*
 * Gathers the host's identity once at start-up: device profile, host type, brand, device id bytes,
 * Linux firmware version and platform flags. It then derives the feature flags, connection
 * options, server pair and session folder paths from them. The constructor runs these steps in a
 * fixed order because later steps read, through the getters, values that earlier steps stored. The
 * results are served through get/set pairs.
 */
using ZENSATIA.Common;
using Microsoft.Extensions.Logging;
using Runtime.Info;
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;

internal sealed class RuntimeEnvironment : IServiceHost
{
    private DeviceIdentity _profile;
    private VendorInfo _vendorInfo;
    /// <summary>
    /// Device id bytes from MachineId, read back through GetSecretBytes.
    /// </summary>
    private byte[] _secretBytes;
    /// <summary>
    /// Starts false and is not set by the constructor; only SetNetworkEnabled changes it.
    /// </summary>
    private bool _networkEnabled;
    private FeatureFlags2 _featureFlags;
    private FlagSet _connectionOptions;
    private StringPair _serverEntry;
    private ScanRecord _folderPaths;
    private readonly RuntimeHostTypeEnum _runtimeHost;

    public RuntimeEnvironment(ILogger<RuntimeEnvironment> logger)
    {
        // Must come first, because every later GetConfig call reads the profile stored here.
        SetProductContext(new DeviceIdentity());
        logger.LogDebug($"{ObfuscatedStrings.GetString(1865631913)}{GetConfig()}");

        // The host type is resolved before the brand because ResolveVendorInfo depends on it.
        _runtimeHost = GetRuntimeHostType(GetConfig().GetProductFamily());
        // The host type is passed as a template argument of the structured log rather than
        // interpolated.
        logger.LogInformation(ObfuscatedStrings.GetString(1865631878), _runtimeHost);

        SetBrandProfile(ResolveVendorInfo(GetConfig(), _runtimeHost));
        logger.LogDebug($"{ObfuscatedStrings.GetString(1865632125)}{GetVendorInfo()}");

        // Set before the device id lookup and the flags below read it; with false, every
        // !IsVirtualized test passes.
        IsVirtualized = false;

        // A null device id aborts construction with an exception.
        SetLicenseKey(MachineId.GetDeviceId(IsVirtualized, GetConfig()) ?? throw new Exception(ObfuscatedStrings.GetString(1865632071)));

        LinuxVersion = ReadLinuxVersion();

        HasLinuxDataDir = System.OperatingSystem.IsLinux() && Directory.Exists(ObfuscatedStrings.GetString(1865632002));
        // A Linux host counts as generic only when its host type is the enum's default value.
        IsGenericLinuxHost = System.OperatingSystem.IsLinux() && _runtimeHost == default(RuntimeHostTypeEnum) && !IsVirtualized;
        IsUbiquityRouter = System.OperatingSystem.IsLinux() && _runtimeHost == RuntimeHostTypeEnum.UbiquityRouter;
        // This needs the data folder, and HasLinuxDataDir is false off Linux, so outside Linux
        // this is false too.
        IsLinuxPanel = HasLinuxDataDir && !IsGenericLinuxHost && !IsVirtualized;
        // Assigned before CreateFeatureFlags, which reads it through the instance property.
        IsPanelView = _runtimeHost == RuntimeHostTypeEnum.PanelView;

        SetFeatureFlags(CreateFeatureFlags(IsGenericLinuxHost));
        SetConnectionOptions(CreateConnectionOptions(GetVendorInfo(), HasLinuxDataDir, IsVirtualized));
        SetServerEntry(CreateServerEntry(GetVendorInfo()));
        SetFolderPaths(GetPathsForSessionHandelingOperation());
    }

    public DeviceIdentity GetConfig() => _profile;

    public void SetProductContext(DeviceIdentity profile) => _profile = profile;

    public VendorInfo GetVendorInfo() => _vendorInfo;

    public VendorInfo Branding() => GetVendorInfo();

    public RuntimeHostTypeEnum GetPlatform() => _runtimeHost;

    public void SetBrandProfile(VendorInfo vendorInfo) => _vendorInfo = vendorInfo;

    public byte[] GetSecretBytes() => _secretBytes;

    public void SetLicenseKey(byte[] secretBytes) => _secretBytes = secretBytes;

    /// <summary>
    /// Packed firmware version, or 0 when not on Linux or the version file is missing or does not
    /// match.
    /// </summary>
    [SupportedOSPlatformGuard("linux")]
    public long LinuxVersion { get; init; }

    [SupportedOSPlatformGuard("linux")]
    public bool IsVirtualized { get; init; }

    [SupportedOSPlatformGuard("linux")]
    public bool HasLinuxDataDir { get; init; }

    [SupportedOSPlatformGuard("linux")]
    public bool IsGenericLinuxHost { get; init; }

    [SupportedOSPlatformGuard("linux")]
    public bool IsUbiquityRouter { get; init; }

    [SupportedOSPlatformGuard("linux")]
    public bool IsLinuxPanel { get; init; }

    /// <summary>
    /// The guard attribute tells the platform analyzer that a true value implies Windows; the
    /// Linux-guarded flags above work the same way.
    /// </summary>
    [SupportedOSPlatformGuard("windows")]
    public bool IsPanelView { get; init; }

    public bool IsNetworkEnabled() => _networkEnabled;

    public void SetNetworkEnabled(bool networkEnabled) => _networkEnabled = networkEnabled;

    public FeatureFlags2 GetFeatureFlags() => _featureFlags;

    public void SetFeatureFlags(FeatureFlags2 featureFlags) => _featureFlags = featureFlags;

    /// <summary>
    /// Returns the connection options built in the constructor.
    /// </summary>
    public FlagSet GetWebModules() => _connectionOptions;

    public void SetConnectionOptions(FlagSet connectionOptions) => _connectionOptions = connectionOptions;

    public StringPair GetServerEntry() => _serverEntry;

    public void SetServerEntry(StringPair serverEntry) => _serverEntry = serverEntry;

    public ScanRecord GetFolderPaths() => _folderPaths;

    public void SetFolderPaths(ScanRecord folderPaths) => _folderPaths = folderPaths;

    /// <summary>
    /// The ZENSATIA brand takes both servers from the Ubiquity resource pair, and any other brand
    /// takes the plain pair.
    /// </summary>
    private static StringPair CreateServerEntry(VendorInfo vendorInfo)
    {
        string firstServer = vendorInfo.IsZensatia() ? BrandingResources.AppResources.UbiquityConnectServer1 : BrandingResources.AppResources.ConnectServer1;
        string secondServer = vendorInfo.IsZensatia() ? BrandingResources.AppResources.UbiquityConnectServer2 : BrandingResources.AppResources.ConnectServer2;
        return new StringPair(firstServer, secondServer);
    }

    /// <summary>
    /// Example: a Fenlevio brand on Windows gets the connector and web UI on and the third flag
    /// off, because the Linux test fails.
    /// </summary>
    private static FlagSet CreateConnectionOptions(VendorInfo vendorInfo, bool hasLinuxDataDir, bool isVirtualized)
    {
        // Enabled only for the Fenlevio brand on non-virtualized Linux without the data folder,
        // and only when the setting is exactly 1; a missing setting counts as 0.
        bool isEnabled = vendorInfo.IsFenlevio()
            && (System.OperatingSystem.IsLinux() && !hasLinuxDataDir && !isVirtualized)
            && AppConfiguration.GetInstance().GetIntSetting(ObfuscatedStrings.GetString(1865632016), 0) == 1;
        // The connector is on exactly when the Linux data folder is absent, which includes every
        // Windows host; the web UI is on for every host.
        return new FlagSet(!hasLinuxDataDir, true, isEnabled);
    }

    /// <summary>
    /// Worked cases for the eight positions: Windows outside PanelView gives T,T,T,T,T,T,F,T; a
    /// PanelView gives F,T,F,F,F,F,T,F; a generic Linux host gives F,F,F,T,T,T,F,T. In the last
    /// position &amp;&amp; binds tighter than ||.
    /// </summary>
    private FeatureFlags2 CreateFeatureFlags(bool isGenericLinuxHost)
    {
        return new FeatureFlags2(
            System.OperatingSystem.IsWindows() && !IsPanelView,
            System.OperatingSystem.IsWindows(),
            System.OperatingSystem.IsWindows() && !IsPanelView,
            !IsPanelView,
            !IsPanelView,
            !IsPanelView,
            IsPanelView,
            isGenericLinuxHost || System.OperatingSystem.IsWindows() && !IsPanelView);
    }

    private static long ReadLinuxVersion()
    {
        // Returns 0 off Linux or when the file is missing; the same file is then opened below.
        if (!System.OperatingSystem.IsLinux() || !File.Exists(ObfuscatedStrings.GetString(1865632230)))
        {
            return 0L;
        }

        using (var reader = new StreamReader(ObfuscatedStrings.GetString(1865632230)))
        {
            string content = reader.ReadToEnd();
            Match match = Regex.Match(content, ObfuscatedStrings.GetString(1865632206));
            // The pattern must yield exactly five groups, the whole match plus four captures read
            // as major, minor, build and revision.
            if (!match.Success || match.Groups.Count != 5)
            {
                return 0L;
            }

            // Convert.ToInt32 throws on a capture that is not a number or exceeds Int32, and the
            // exception escapes the constructor.
            int major = Convert.ToInt32(match.Groups[1].Value);
            int minor = Convert.ToInt32(match.Groups[2].Value);
            int build = Convert.ToInt32(match.Groups[3].Value);
            int revision = Convert.ToInt32(match.Groups[4].Value);
            // The four parts are packed into one long by ToNumber.
            return new ZENSATIAVersion(major, minor, build, revision).ToNumber();
        }
    }

    private static VendorInfo ResolveVendorInfo(DeviceIdentity profile, RuntimeHostTypeEnum runtimeHost)
    {
        // The brand id resource must parse as an int and name a defined Vendor value, or
        // construction fails.
        if (!int.TryParse(BrandingResources.AppResources.ClientBrandID, out int brandId) || !Enum.IsDefined(typeof(DeviceCodeMapper.Vendor), brandId))
        {
            throw new Exception(ObfuscatedStrings.GetString(1865632189));
        }

        var vendor = (DeviceCodeMapper.Vendor)brandId;
        // On router hosts a non-default brand is replaced by ZENSATIA when the profile level is
        // ZENSATIA or not set.
        bool useZensatiaBrand = runtimeHost == RuntimeHostTypeEnum.UbiquityRouter
            && vendor != default(DeviceCodeMapper.Vendor)
            && (profile.GetVendor() == DeviceIdentity.Vendor.ZENSATIA || profile.GetVendor() == DeviceIdentity.Vendor.NotSet);

        // On any other host type, or with the default brand, the configured vendor is kept.
        return useZensatiaBrand ? new VendorInfo(DeviceCodeMapper.Vendor.ZENSATIA) : new VendorInfo(vendor);
    }

    private static RuntimeHostTypeEnum GetRuntimeHostType(DeviceModel model)
    {
        // Windows is tested first, so only the two PanelView models are told apart there, and a
        // router model on Windows becomes GenericPlatform.
        if (System.OperatingSystem.IsWindows())
        {
            return model == DeviceModel.PanelView_Standard || model == DeviceModel.PanelView_Pro
                ? RuntimeHostTypeEnum.PanelView
                : RuntimeHostTypeEnum.GenericPlatform;
        }

        // Off Windows, four router-family models share one host type, the rest map one to one, and
        // any unlisted model falls back to GenericPlatform.
        return model switch
        {
            DeviceModel.UbiquityRouter or DeviceModel.RK2X or DeviceModel.RM2X or DeviceModel.DM2X => RuntimeHostTypeEnum.UbiquityRouter,
            DeviceModel.HMI50 => RuntimeHostTypeEnum.HMI50,
            DeviceModel.RT50_WebPanel => RuntimeHostTypeEnum.RT50_WebPanel,
            DeviceModel.HMI55 => RuntimeHostTypeEnum.HMI55,
            DeviceModel.WP55 => RuntimeHostTypeEnum.WP55,
            DeviceModel.HMI60 => RuntimeHostTypeEnum.HMI60,
            DeviceModel.HMI80 => RuntimeHostTypeEnum.HMI80,
            DeviceModel.HMI100 => RuntimeHostTypeEnum.HMI100,
            DeviceModel.WP100 => RuntimeHostTypeEnum.WP100,
            DeviceModel.CMEE_1756 => RuntimeHostTypeEnum.CMEE_1756,
            DeviceModel.LP50_Visu => RuntimeHostTypeEnum.LP50_Visu,
            DeviceModel.HMI45 => RuntimeHostTypeEnum.HMI45,
            DeviceModel.RT45_WebPanel => RuntimeHostTypeEnum.RT45_WebPanel,
            DeviceModel.OptixPanel_Compact_Lite => RuntimeHostTypeEnum.OptixPanel_Compact_Lite,
            DeviceModel.OptixEdge => RuntimeHostTypeEnum.OptixEdge,
            DeviceModel.PowerMonitor => RuntimeHostTypeEnum.PowerMonitor,
            DeviceModel.LP80 => RuntimeHostTypeEnum.LP80,
            DeviceModel.LP80_Visu => RuntimeHostTypeEnum.LP80_Visu,
            DeviceModel.ZENSATIA_6300B_AB1 => RuntimeHostTypeEnum.ZENSATIA_6300B_AB1,
            DeviceModel.ZENSATIA_6300P_SW2 => RuntimeHostTypeEnum.ZENSATIA_6300P_SW2,
            DeviceModel.ZENSATIA_6300B_SW2 => RuntimeHostTypeEnum.ZENSATIA_6300B_SW2,
            DeviceModel.Norbevex_NextGen_Box_6300B_AB1 => RuntimeHostTypeEnum.Norbevex_NextGen_Box_6300B_AB1,
            DeviceModel.Norbevex_NextGen_Box_6300B_SW2 => RuntimeHostTypeEnum.Norbevex_NextGen_Box_6300B_SW2,
            DeviceModel.Norbevex_NextGen_Panel_6300P_SW2 => RuntimeHostTypeEnum.Norbevex_NextGen_Panel_6300P_SW2,
            DeviceModel.Norbevex_NextGen_Panel_6300PA_KA2 => RuntimeHostTypeEnum.Norbevex_NextGen_Panel_6300PA_KA2,
            _ => RuntimeHostTypeEnum.GenericPlatform,
        };
    }

    /// <summary>
    /// Fills the record's name, category and value with a cache folder, a temp or program-data
    /// folder and a fixed subfolder of application data; Windows is tested first.
    /// </summary>
    private static ScanRecord GetPathsForSessionHandelingOperation()
    {
        if (System.OperatingSystem.IsWindows())
        {
            ScanRecord result = new ScanRecord();
            result.SetName(AppPaths.ApplicationCachePath);
            result.SetCategory(AppPaths.TempProductPath);
            result.SetValue(Path.Combine(AppPaths.ApplicationDataPath, ObfuscatedStrings.GetString(1865632359)));
            return result;
        }
        else
        {
            if (System.OperatingSystem.IsLinux())
            {
                ScanRecord result = new ScanRecord();
                result.SetName(AppDataPaths.LocalDataPath);
                result.SetCategory(AppDataPaths.ProgramDataPath);
                result.SetValue(Path.Combine(AppDataPaths.ApplicationDataPath, ObfuscatedStrings.GetString(1865632359)));
                return result;
            }

            // Reached on any OS other than Windows or Linux, making the constructor throw.
            throw new PlatformNotSupportedException(ObfuscatedStrings.GetString(1865632369));
        }
    }
}
