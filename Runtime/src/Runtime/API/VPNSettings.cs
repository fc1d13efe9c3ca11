namespace Runtime.API;

/// <summary>
/// The access-server connection settings (server, port, proxy, reconnect), kept as flat keys in
/// the service's settings file.
/// </summary>
internal static class VPNSettings
{
    public static readonly Keys KeyDictionary = new();

    internal sealed class Keys
    {
        public string this[string key]
        {
            set => AppConfiguration.GetInstance().SetStringSetting(key, value);
        }

        public string GetString(string key, string valueDefault) => AppConfiguration.GetInstance().GetStringSetting(key, valueDefault);

        public int GetInt(string key, int valueDefault) => AppConfiguration.GetInstance().GetIntSetting(key, valueDefault);

        public void Load() => AppConfiguration.GetInstance().LoadSettings();

        public void UpdateSettings() => AppConfiguration.GetInstance().SaveSettings();
    }
}

internal static class VPNConstant
{
    public const string MANAGER_VALUE_0 = "0";
    public const string MANAGER_VALUE_1 = "1";
    public const string VPN_CA_FILENAME = "AccessServerCA.crt";
}

/// <summary>Stored values of PROXY_MODE; a missing key reads as DIRECT.</summary>
internal enum ProxyMode
{
    DIRECT = 1,
    HTTP = 2,
    SOCKS5 = 3
}

/// <summary>Stored values of AUTORECONNECT_TYPE.</summary>
internal enum AutoReconnectType
{
    Do_not_reconnect = 0,
    Always_try_to_reconnect = 1
}

/// <summary>
/// The CA certificate a private access server is trusted with, kept in the trust store folder.
/// </summary>
internal sealed class CertificateStore
{
    public static CertificateStore Instance { get; } = new();

    public string FolderPath => AppPaths.TrustStorePath;

    public System.Security.Cryptography.X509Certificates.X509Certificate2Collection Certificates { get; private set; } = new();

    /// <summary>Reads the stored CA again; a damaged PEM certificate throws, text without one loads none.</summary>
    public void Reload()
    {
        var certificates = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
        string path = Path.Combine(FolderPath, VPNConstant.VPN_CA_FILENAME);
        if (File.Exists(path))
            certificates.ImportFromPemFile(path);
        Certificates = certificates;
    }
}
