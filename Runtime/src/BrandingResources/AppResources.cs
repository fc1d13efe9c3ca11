namespace BrandingResources
{
    /// <summary>
    /// The brand's names, folders and default servers. The brand resource file is not in the
    /// tree; these are the plain values of this build. The default servers point at this machine:
    /// the real ones are set through the connection settings.
    /// </summary>
    internal static class AppResources
    {
        public const string ClientBrandID = "2";
        public const string CompanyName = "ZENSATIA";
        public const string ProductName = "Alderel";
        public const string QPlatformName = "Alderel";
        public const string RelativeApplicationDataPath = "ZENSATIA/Alderel";
        public const string RuntimeAppName = "Runtime";
        public const string RuntimeUIFileName = "RuntimeUI.exe";
        public const string RuntimeCoreIPCName = "RuntimeCore";
        public const string RuntimeAccountServiceName = @"NT SERVICE\Runtime";
        public const string RuntimeRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\ZENSATIA\Alderel\Runtime";
        public const string LicenseNamingConvention = "Alderel";
        public const string Demo = " Demo";
        public const string ConnectServer1 = "localhost";
        public const string ConnectServer2 = "localhost";
        public const string UbiquityConnectServer1 = "localhost";
        public const string UbiquityConnectServer2 = "localhost";
        public const string InstallUsbCustomProtocol = "alderel-usb-install:";
        public const string UninstallUsbCustomProtocol = "alderel-usb-uninstall:";
    }
}
