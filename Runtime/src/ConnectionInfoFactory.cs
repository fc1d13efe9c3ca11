internal sealed class ConnectionInfoFactory : IPayloadBuilder
{
    /// <summary>
    /// Each setting falls back to a default when it is absent: the hosts come from host storage,
    /// the settings value defaults to 1, the port to 443, the proxy and fallback ports to 0, and
    /// the strings to empty.
    /// </summary>
    public FailoverConnection BuildPacket(AppConfiguration configuration, IServiceHost host, string connectionName)
    {
        string primaryHost = configuration.GetStringSetting(ObfuscatedStrings.GetString(1865678119), host.GetServerEntry().GetPrimaryAddress());
        string secondaryHost = configuration.GetStringSetting(ObfuscatedStrings.GetString(1865678091), host.GetServerEntry().GetSecondaryAddress());
        ConnectionSettings2 settings = (ConnectionSettings2)configuration.GetIntSetting(ObfuscatedStrings.GetString(1865656638), 1);
        string proxyHost = configuration.GetStringSetting(ObfuscatedStrings.GetString(1865656590), string.Empty);
        // The casts to ushort wrap values outside 0–65535 instead of rejecting them. For example,
        // 70000 becomes 4464.
        ushort proxyPort = (ushort)configuration.GetIntSetting(ObfuscatedStrings.GetString(1865656595), 0);
        string proxyUser = configuration.GetStringSetting(ObfuscatedStrings.GetString(1865656803), string.Empty);
        string proxyPassword = configuration.GetStringSetting(ObfuscatedStrings.GetString(1865656823), string.Empty);
        ushort port = (ushort)configuration.GetIntSetting(ObfuscatedStrings.GetString(1865651659), 443);
        ushort fallbackPort = (ushort)configuration.GetIntSetting(ObfuscatedStrings.GetString(1865656622), 0);
        // Embedded platforms always connect directly and never read a startup mode. Elsewhere,
        // both the plain and the checked startup mode are read.
        FailoverConnection.ConnectionMode mode = host.GetPlatform().IsEmbedded()
            ? FailoverConnection.ConnectionMode.Direct
            : StartupModeResolver.ReadStartupMode();
        FailoverConnection.ConnectionMode checkedMode = host.GetPlatform().IsEmbedded()
            ? FailoverConnection.ConnectionMode.Direct
            : StartupModeResolver.ReadStartupModeChecked();
        return new FailoverConnection(primaryHost, secondaryHost, settings, proxyHost, proxyPort, proxyUser, proxyPassword,
            port, fallbackPort, mode, checkedMode, connectionName);
    }
}
