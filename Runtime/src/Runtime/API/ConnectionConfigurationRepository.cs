/*
 * Maps a ConnectionConfiguration to and from the string entries of VPNSettings.KeyDictionary and
 * installs a certificate authority file. Patch writes only the sections that are non-null and then
 * calls UpdateSettings once. LoadConnectionConfiguration reloads the dictionary and rebuilds a
 * full configuration, using defaults for missing keys. ImportCertificateAuthority replaces the CA
 * file in the CertificateStore folder and makes the store reload it. The injected IAccessServer is
 * read only by Patch.
 */
using Runtime.API.Data;
using BrandingResources;

namespace Runtime.API;

public class ConnectionConfigurationRepository
{
    /// <summary>
    /// Read only in Patch, where IsDisconnected picks the AC_MODE_AUTORECONNECT value.
    /// </summary>
    private readonly IAccessServer _accessServer;

    public ConnectionConfigurationRepository(IAccessServer accessServer) 
    {
        _accessServer = accessServer;
    }

    /// <summary>
    /// A null section leaves its keys untouched, so callers can send partial updates.
    /// UpdateSettings still runs when every section is null.
    /// </summary>
    public void Patch(ConnectionConfiguration connectionConfiguration)
    {
        if (connectionConfiguration.ServerConfiguration is not null)
        {
            if (connectionConfiguration.ServerConfiguration is IServerConfiguration.Public)
            {
                VPNSettings.KeyDictionary["AC_SERVER1"] = AppResources.ConnectServer1;
                VPNSettings.KeyDictionary["AC_SERVER2"] = AppResources.ConnectServer2;
            }
            else if (connectionConfiguration.ServerConfiguration is IServerConfiguration.Private privateServerConfiguration)
            {
                // Both keys are cleared first, so a private configuration without an address
                // leaves them empty instead of keeping an earlier server.
                VPNSettings.KeyDictionary["AC_SERVER1"] = string.Empty;
                VPNSettings.KeyDictionary["AC_SERVER2"] = string.Empty;

                if (privateServerConfiguration.ServerAddress is not null)
                {
                    // The same address goes into both keys, but the load side reads only
                    // AC_SERVER1.
                    VPNSettings.KeyDictionary["AC_SERVER1"] = privateServerConfiguration.ServerAddress;
                    VPNSettings.KeyDictionary["AC_SERVER2"] = privateServerConfiguration.ServerAddress;
                }
            }
        }

        if (connectionConfiguration.PortConfiguration is not null)
        {
            if(connectionConfiguration.PortConfiguration is IPortConfiguration.Auto)
            {
                // "0" means automatic, and LoadConnectionConfiguration treats any other value as a
                // forced port; for example, Forced(443) stores "443" and loads back as
                // Forced(443).
                VPNSettings.KeyDictionary["AC_PORT_AUTO"] = "0";
            }
            else if(connectionConfiguration.PortConfiguration is IPortConfiguration.Forced forcedPortConfiguration)
            {
                // A forced configuration with a null port leaves the stored port unchanged.
                if (forcedPortConfiguration.Port is not null)
                {
                    VPNSettings.KeyDictionary["AC_PORT_AUTO"] = $"{forcedPortConfiguration.Port}";
                }
            }
        }

        if (connectionConfiguration.ProxyConfiguration is not null)
        {
            if (connectionConfiguration.ProxyConfiguration is ProxyConfiguration.Socks5 socks5Setting)
            {
                VPNSettings.KeyDictionary["PROXY_MODE"] = $"{(int)ProxyMode.SOCKS5}";
                VPNSettings.KeyDictionary["PROXY_ADDRESS"] = socks5Setting.Address;
                VPNSettings.KeyDictionary["PROXY_PORT"] = $"{socks5Setting.Port}";
                // SOCKS5 carries no credentials, so any stored HTTP credentials are cleared.
                VPNSettings.KeyDictionary["PROXY_USERNAME"] = string.Empty;
                VPNSettings.KeyDictionary["PROXY_PASSWORD"] = string.Empty;
            }
            else if(connectionConfiguration.ProxyConfiguration is ProxyConfiguration.Http httpSettings)
            {
                VPNSettings.KeyDictionary["PROXY_MODE"] = $"{(int)ProxyMode.HTTP}";
                VPNSettings.KeyDictionary["PROXY_ADDRESS"] = httpSettings.Address;
                VPNSettings.KeyDictionary["PROXY_PORT"] = $"{httpSettings.Port}";
                VPNSettings.KeyDictionary["PROXY_USERNAME"] = httpSettings.Username;

                // When IsPasswordSet is false, the stored password is cleared. When it is true
                // with a non-empty value, that value replaces the stored one. When it is true but
                // the value is null or empty, the stored password is kept.
                if (!httpSettings.IsPasswordSet)
                {
                    VPNSettings.KeyDictionary["PROXY_PASSWORD"] = string.Empty;
                }
                else if (!string.IsNullOrEmpty(httpSettings.Password))
                {
                    VPNSettings.KeyDictionary["PROXY_PASSWORD"] = httpSettings.Password;
                }
            }
            else if (connectionConfiguration.ProxyConfiguration is ProxyConfiguration.None)
            {
                VPNSettings.KeyDictionary["PROXY_MODE"] = $"{(int)ProxyMode.DIRECT}";
                VPNSettings.KeyDictionary["PROXY_ADDRESS"] = string.Empty;
                VPNSettings.KeyDictionary["PROXY_PORT"] = string.Empty;
                VPNSettings.KeyDictionary["PROXY_USERNAME"] = string.Empty;
                VPNSettings.KeyDictionary["PROXY_PASSWORD"] = string.Empty;
            }
        }

        if (connectionConfiguration.ReconnectMode is not null)
        {
            // This flag follows the access server's current state rather than the requested mode.
            // Other ReconnectConfiguration subtypes change only this flag and leave
            // AUTORECONNECT_TYPE as it is.
            VPNSettings.KeyDictionary["AC_MODE_AUTORECONNECT"] = _accessServer.IsDisconnected ? VPNConstant.MANAGER_VALUE_0 : VPNConstant.MANAGER_VALUE_1;

            if (connectionConfiguration.ReconnectMode is ReconnectConfiguration.NeverReconnect)
            {
                VPNSettings.KeyDictionary["AUTORECONNECT_TYPE"] = $"{(int)AutoReconnectType.Do_not_reconnect}";
            }
            else if (connectionConfiguration.ReconnectMode is ReconnectConfiguration.ReconnectOnReboot)
            {
                VPNSettings.KeyDictionary["AUTORECONNECT_TYPE"] = $"{(int)AutoReconnectType.Always_try_to_reconnect}";
            }
        }

        VPNSettings.KeyDictionary.UpdateSettings();
    }

    public void ImportCertificateAuthority(string certificateAuthority)
    {
        // The folder must exist before the file can be written into it.
        if (!Directory.Exists(CertificateStore.Instance.FolderPath))
        {
            Directory.CreateDirectory(CertificateStore.Instance.FolderPath);
        }

        var destination = Path.Combine(CertificateStore.Instance.FolderPath, VPNConstant.VPN_CA_FILENAME);

        // File.Delete does not throw for a missing file, so the first import and later
        // replacements take the same path.
        File.Delete(destination);
        File.WriteAllText(destination, certificateAuthority);

        // Reload so the store uses the newly written file.
        CertificateStore.Instance.Reload();
    }

    public ConnectionConfiguration LoadConnectionConfiguration()
    {
        // Loading first makes the values below reflect what was last stored, including earlier
        // Patch calls.
        VPNSettings.KeyDictionary.Load();

        // A missing key falls back to the first public server, which LoadServer maps to Public.
        var keyServer = VPNSettings.KeyDictionary.GetString("AC_SERVER1", AppResources.ConnectServer1);

        var server = LoadServer(keyServer);

        var autoPort = VPNSettings.KeyDictionary.GetInt("AC_PORT_AUTO", 0);
        // A stored 0 or missing key gives Auto; for example, a stored 1194 gives Forced(1194).
        var port = autoPort != 0 ? new IPortConfiguration.Forced(autoPort) as IPortConfiguration : new IPortConfiguration.Auto();

        // Whatever mode the stored or default integer maps to, LoadProxy turns any mode other than
        // SOCKS5 or HTTP into None.
        var keyMode = (ProxyMode)VPNSettings.KeyDictionary.GetInt("PROXY_MODE", 1);
        var keyAddress = VPNSettings.KeyDictionary.GetString("PROXY_ADDRESS", string.Empty);
        var keyPort = VPNSettings.KeyDictionary.GetInt("PROXY_PORT", 0);
        var keyUsername = VPNSettings.KeyDictionary.GetString("PROXY_USERNAME", string.Empty);
        var keyPassword = VPNSettings.KeyDictionary.GetString("PROXY_PASSWORD", string.Empty);

        var proxy = LoadProxy(keyMode, keyAddress, keyPort, keyUsername, keyPassword);

        // A missing key gives ReconnectOnReboot. A stored value outside the two handled types
        // throws, so the whole load fails.
        var keyReconnect = (AutoReconnectType)VPNSettings.KeyDictionary.GetInt("AUTORECONNECT_TYPE", (int)AutoReconnectType.Always_try_to_reconnect);
        ReconnectConfiguration reconnect;
        switch (keyReconnect)
        {
            case AutoReconnectType.Do_not_reconnect:
                reconnect = new ReconnectConfiguration.NeverReconnect();
                break;
            case AutoReconnectType.Always_try_to_reconnect:
                reconnect = new ReconnectConfiguration.ReconnectOnReboot();
                break;
            default:
                throw new InvalidOperationException($"Unsupported reconnect type: {keyReconnect}");
        }

        return new ConnectionConfiguration(server, port, proxy, reconnect);
    }

    /// <summary>
    /// The stored password is passed through as read, and SOCKS5 ignores the username and password.
    /// </summary>
    private static ProxyConfiguration LoadProxy(ProxyMode keyMode, string keyAddress, int keyPort, string keyUsername, string keyPassword) => keyMode switch
    {
        ProxyMode.SOCKS5 => new ProxyConfiguration.Socks5(keyAddress, keyPort),
        ProxyMode.HTTP => new ProxyConfiguration.Http(keyAddress, keyPort, keyUsername, keyPassword),
        _ => new ProxyConfiguration.None(),
    };

    /// <summary>
    /// Load is not called here, so this reads the dictionary as it currently sits in memory. Only
    /// an exact 1 counts as enabled; a missing key or any other value gives false.
    /// </summary>
    public LocalConnectionConfiguration LoadLocalConnectionConfiguration()
    {
        var enableLandFlag = VPNSettings.KeyDictionary.GetInt("AC_ENABLE_LAND_FLAG", 0);
        return new LocalConnectionConfiguration(enableLandFlag == 1);
    }

    private static IServerConfiguration LoadServer(string keyServer1)
    {
        var server = keyServer1;
        // Any value that is not one of the two public addresses becomes Private, including an
        // empty string. For example, Patch with a Private that has no address stores "", which
        // loads back as Private("").
        if (server == AppResources.ConnectServer1 || server == AppResources.ConnectServer2)
        {
            return new IServerConfiguration.Public();
        }
        else
        {
            var serverAddress = keyServer1;

            var customServer = new IServerConfiguration.Private(serverAddress);

            return customServer;
        }
    }
}
